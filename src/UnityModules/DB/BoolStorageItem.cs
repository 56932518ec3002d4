/*
 * A bool stored under Name in UnityModulesPrefs. Get reads the stored value once and then returns
 * the cached copy. Set changes only that copy until Save writes it back.
 */
using UnityEngine;

namespace UnityModules.DB
{
	public class BoolStorageItem : StorageItem {

		bool Value;

		public BoolStorageItem(string Name):base(Name){

		}

		public BoolStorageItem(string Name, bool DefaultValue) : this(Name){
			// The default is only held in memory; nothing is written until Save.
			if(!IsPreviouslyStored()){
				Set(DefaultValue);
			}
		}

		public BoolStorageItem Set(bool val){
			Value = val;
			CheckedInLocalStorage = true;

			return this;
		}

		static public bool Get(string Name){
			return UnityModulesPrefs.GetBool(Name);
		}

		static public void Set(string Name, bool Value){
			UnityModulesPrefs.SetBool(Name, Value);
		}

		public bool Get(){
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
				StorageItemsManager.PushToBoolStack(Name);
		}
	}
}
