using UnityEngine;

namespace UnityModules.DB
{
	public class IntStorageItem : StorageItem {

		int Value;

		public IntStorageItem(string Name):base(Name){

		}

		public IntStorageItem(string Name, int DefaultValue) : this(Name){
			if(!IsPreviouslyStored()){
				Set(DefaultValue);
			}
		}

		public IntStorageItem Set(int val){
			Value = val;
			CheckedInLocalStorage = true;

			return this;
		}

		/// <summary>
		/// The static accessors go straight to prefs and bypass both the cache and the change
		/// stack; the loader writes through them.
		/// </summary>
		static public int Get(string Name){
			return UnityModulesPrefs.GetInt(Name);
		}

		static public void Set(string Name, int Value){
			UnityModulesPrefs.SetInt(Name, Value);
		}

		public int Get(){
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
				StorageItemsManager.PushToIntStack(Name);
		}
	}
}
