using UnityEngine;

namespace UnityModules.DB
{
	public class FloatStorageItem : StorageItem {

		float Value;

		public FloatStorageItem(string Name):base(Name){

		}

		public FloatStorageItem(string Name, float DefaultValue) : this(Name){
			if(!IsPreviouslyStored()){
				Set(DefaultValue);
			}
		}

		public FloatStorageItem Set(float val){
			Value = val;
			CheckedInLocalStorage = true;

			return this;
		}

		/// <summary>
		/// The static accessors go straight to prefs and bypass both the cache and the change
		/// stack; the loader writes through them.
		/// </summary>
		static public float Get(string Name){
			return UnityModulesPrefs.GetFloat(Name);
		}

		static public void Set(string Name, float Value){
			UnityModulesPrefs.SetFloat(Name, Value);
		}

		public float Get(){
			if(CheckedInLocalStorage){
				return Value;
			}

			Value = Get(Name);
			CheckedInLocalStorage = true;
			return Value;
		}

		public override void Save(){
			Set(Name, Value);
			if(PushToStack)
				StorageItemsManager.PushToFloatStack(Name);
		}
	}
}
