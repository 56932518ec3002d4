/*
 * Every method that reads or changes the list first calls Get while CheckedInLocalStorage is
 * false, so the cached list is filled from the stored JSON before it is used.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityModules.DB
{
	/// <summary>
	/// A list stored as one JSON string under Name; it is loaded lazily on first use and again after
	/// Remove, and changes stay in memory until Save.
	/// </summary>
	[System.Serializable]
	public class ListStorageItem<T> : StorageItem {

		List<T> Value;

		public ListStorageItem(string Name) : base(Name){ 
		}

		public ListStorageItem(string Name, List<T> DefaultValue) : this(Name){ 
			// The default is only cached, not written; it reaches storage on the next Save.
			if(!IsPreviouslyStored()){
				Set(DefaultValue);
			}
		}

		public  int Count{
			get{
				if(!CheckedInLocalStorage){
					Value = Get();
				}
				return Value.Count;
			}
			private set{
			}
		}

		public ListStorageItem<T> Set(List<T> val){
			Value = val;
			CheckedInLocalStorage = true;
			return this;
		}

		public void Add(T val){
			if(!CheckedInLocalStorage){
				Value = Get();
			}

			Value.Add(val);
		}

		public void Remove(T val){
			if(!CheckedInLocalStorage){
				Value = Get();
			}

			Value.Remove(val);
		}

		public void RemoveAt(int index){
			if(!CheckedInLocalStorage){
				Value = Get();
			}

			Value.RemoveAt(index);
		}

		public void Clear(){
			if(!CheckedInLocalStorage){
				Value = Get();
			}
			// Unlike Add and Remove, Clear saves at once, so an empty list is written.
			Value.Clear();
			Save();
		}
		
		public List<T> Get(){
			if(CheckedInLocalStorage){
				return Value;
			}

			if(IsPreviouslyStored()){
				string StringVal = UnityModulesPrefs.GetString(Name);
				// The stored string is a ToStore object whose V field holds the elements, because
				// JsonUtility reads and writes objects rather than bare lists.
				Value = JsonUtility.FromJson<ToStore>(StringVal).V;
			}else{
				Value = new List<T>();
			}
			CheckedInLocalStorage = true;
			return Value;
		}

		public override void Save(){
			UnityModulesPrefs.SetString(Name, JsonUtility.ToJson(new ToStore(){
				V = Value
			}));
			// Every Save also queues Name on the string stack unless PushToStack is off, as it is
			// for the manager's own stacks.
			if(PushToStack)
				StorageItemsManager.PushToStringStack(Name);
		}

		public bool Contains(T v){
			if(!CheckedInLocalStorage){
				Value = Get();
			}
			return Value.Contains(v);
		}

		class ToStore {
			public List<T> V;
		}
	}
}
