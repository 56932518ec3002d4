/*
 * A string setting cached in an ObscuredString and read and written by key through
 * UnityModulesPrefs. Save writes the cache and queues the key on the string stack. The static Get
 * and Set skip any instance cache, and the manager and Synchronizer use them when sending or
 * loading.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace UnityModules.DB
{
	public class StringStorageItem : StorageItem {

		ObscuredString Value;

		public StringStorageItem(string Name):base(Name){
			
		}

		public StringStorageItem(string Name, string DefaultValue) : this(Name){
			if(!IsPreviouslyStored()){
				Set(DefaultValue);
			}
		}

		public StringStorageItem Set(string val){
            Value = val;
			CheckedInLocalStorage = true;

			return this;
		}
		
		static public string Get(string Name){
			return UnityModulesPrefs.GetString(Name);
		}

		static public void Set(string Name, string Value){
			UnityModulesPrefs.SetString(Name, Value);
		}
		
		public string Get(){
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
				StorageItemsManager.PushToStringStack(Name);
		}
	}
}
