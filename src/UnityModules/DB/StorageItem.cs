/*
 * Base for named, persisted values. Each instance registers itself with StorageItemsManager when
 * it is built, and CheckedInLocalStorage marks whether the subclass's cache holds the current
 * value.
 */
using UnityEngine;
namespace UnityModules.DB
{
	public abstract class StorageItem{
		protected string Name;
		protected bool CheckedInLocalStorage;

		public abstract void Save();

		public bool PushToStack = true;

		public StorageItem(string Name){
			SetName(Name);
			StorageItemsManager.AddStorageItem(this);
		}

		public bool IsPreviouslyStored(){
			return UnityEngine.PlayerPrefs.HasKey(Name);
		}

		protected void SetName(string Name){
			this.Name = Name;
		}

		public string GetName(){
			return Name;
		}

		override public string ToString(){
			return Name;
		}

		public void Remove(){
			// Clearing the flag makes the next Get read storage again, where the key is now gone.
			CheckedInLocalStorage = false;
			UnityEngine.PlayerPrefs.DeleteKey(Name);
		}
	}
}
