/*
 * Tracks which stored keys have changed since the last server save, and sends them. Saving a
 * StorageItem such as StringStorageItem pushes its key onto one of four persisted key stacks,
 * skipping duplicates. SaveStackToServer reads the current value of every stacked key into a JSON
 * object grouped as int, float, bool and string, then hands it to a Synchronizer. On success, the
 * sent keys are dropped from the stacks and DataVersion is raised. DeleteAllKeys wipes every
 * registered item that pushes to a stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;
using UnityModules.Services;
using UnityModules.Core;

namespace UnityModules.DB
{
	public class StorageItemsManager {

		/// <summary>
		/// Filled by the StorageItem constructor and never emptied, so it holds every item ever
		/// built, including the static ones below and temporary ones such as the item in
		/// IsFirstRun.
		/// </summary>
		static List<StorageItem> StorageItems = new List<StorageItem>();
		/// <summary>
		/// PushToStack is off for the bookkeeping items, so saving them does not queue them for the
		/// server, and the first loop of DeleteAllKeys skips them.
		/// </summary>
		public static IntStorageItem DataVersion = new IntStorageItem("data.ver"){
			PushToStack = false
		};

		/// <summary>
		/// Each stack holds key names, not values; the values are read when a save is sent.
		/// </summary>
		static ListStorageItem<string> IntStackStorage    = new ListStorageItem<string>("stack.manager.int"){
			PushToStack = false
		};
		static ListStorageItem<string> FloatStackStorage  = new ListStorageItem<string>("stack.manager.float"){
			PushToStack = false
		};
		static ListStorageItem<string> BoolStackStorage   = new ListStorageItem<string>("stack.manager.bool"){
			PushToStack = false
		};
		static ListStorageItem<string> StringStackStorage = new ListStorageItem<string>("stack.manager.string"){
			PushToStack = false
		};

		/// <summary>
		/// The payload of the save on its way; its success empties only what it sent.
		/// </summary>
		static JSONClass SentStack = new JSONClass();

		public static void AddStorageItem(StorageItem item){
			StorageItems.Add(item);
		}

		public static void PushToIntStack(string str){
			// The Contains check makes the stack act as a set: a key saved many times is sent
			// once, with its latest value.
			if(!IntStackStorage.Contains(str)){
				IntStackStorage.Add(str);
				IntStackStorage.Save();
			}
		}

		public static void PushToFloatStack(string str){
			if(!FloatStackStorage.Contains(str)){
				FloatStackStorage.Add(str);
				FloatStackStorage.Save();
			}
		}

		public static void PushToBoolStack(string str){
			if(!BoolStackStorage.Contains(str)){
				BoolStackStorage.Add(str);
				BoolStackStorage.Save();
			}
		}

		public static void PushToStringStack(string str){
			if(!StringStackStorage.Contains(str)){
				StringStackStorage.Add(str);
				StringStackStorage.Save();
			}
		}

		/// <summary>
		/// This only starts the load; results arrive through the Synchronizer's static
		/// OnLoadSuccess and OnLoadError.
		/// </summary>
		public static void LoadFromServer(Synchronizer Synchronizer){
			Synchronizer.Load();
		}


		/// <summary>
		/// Returns The Number of Stacks To-save
		/// </summary>
		/// <returns>length</returns>
		public static int SaveStackLength(){
			// The four stacks are summed; for example, 2 int keys and 1 string key give 3.
			int Length = 0;
			List<string> IntStackStorageVal = IntStackStorage.Get();
			if(IntStackStorageVal != null){
				Length += IntStackStorageVal.Count;
			}

			List<string> FloatStackStorageVal = FloatStackStorage.Get();
			if(FloatStackStorageVal != null){
				Length += FloatStackStorageVal.Count;
			}
			List<string> BoolStackStorageVal = BoolStackStorage.Get();
			if(BoolStackStorageVal != null){
				Length += BoolStackStorageVal.Count;
			}
			List<string> StringStackStorageVal = StringStackStorage.Get();
			if(StringStackStorageVal != null){
				Length += StringStackStorageVal.Count;
			}

			return Length;
		}


		public static void SaveStackToServer(Synchronizer Synchronizer){

			JSONClass StackToSave = new JSONClass();
			{//Prepare Int Stack
				List<string> StackToStorageVal = IntStackStorage.Get();
				// An empty stack adds no section, so the payload holds only the type names that
				// have pending keys.
				if(StackToStorageVal != null && StackToStorageVal.Count > 0){
					JSONClass SaveStack = new JSONClass();
					foreach(string StoreKey in StackToStorageVal){
						SaveStack [StoreKey].AsInt = IntStorageItem.Get(StoreKey);
					}
					StackToSave["int"]=SaveStack;
				}
			}
			{//Prepare Float Stack
				List<string> StackToStorageVal = FloatStackStorage.Get();
				if(StackToStorageVal != null && StackToStorageVal.Count > 0){
					JSONClass SaveStack = new JSONClass();
					foreach(string StoreKey in StackToStorageVal){
						SaveStack [StoreKey].AsFloat = FloatStorageItem.Get(StoreKey);
					}
					StackToSave["float"]=SaveStack;
				}
			}
			{//Prepare Bool Stack
				List<string> StackToStorageVal = BoolStackStorage.Get();
				if(StackToStorageVal != null && StackToStorageVal.Count > 0){
					JSONClass SaveStack = new JSONClass();
					foreach(string StoreKey in StackToStorageVal){
						SaveStack [StoreKey].AsBool = BoolStorageItem.Get(StoreKey);
					}
					StackToSave["bool"]=SaveStack;
				}
			}
			{//Prepare String Stack
				List<string> StackToStorageVal = StringStackStorage.Get();
				if(StackToStorageVal != null && StackToStorageVal.Count > 0){
					JSONClass SaveStack = new JSONClass();
					foreach(string StoreKey in StackToStorageVal){
						SaveStack [StoreKey] = StringStorageItem.Get(StoreKey);
					}
					StackToSave["string"]=SaveStack;
				}
			}

			// With nothing pending, no request is made and the save error handlers get
			// MissingData.
			if(StackToSave.Count == 0){
				Synchronizer.TriggerOnSaveError(Error.MissingData);
				return;
			}

			// * Save Changes Stack **********************************************
			Synchronizer.OnSaveSuccess -= EmptyStacksOnSaveSuccess;
			// Together with the removal just above, this leaves exactly one subscription however
			// many saves are started.
			Synchronizer.OnSaveSuccess += EmptyStacksOnSaveSuccess;
			// The success handler compares against whatever payload is stored here at the moment
			// it runs.
			SentStack = StackToSave;

			string SaveStacksStr = StackToSave.ToString ();
			Synchronizer.Save(SaveStacksStr);
		}

		/// <summary>
		/// Unsubscribes itself so each save empties the stacks once; the stored version becomes the
		/// reported version plus one. A key is emptied only if it was sent and still holds the value
		/// sent, so a change saved while the save was on its way goes with the next save.
		/// </summary>
		public static void EmptyStacksOnSaveSuccess(int Ver){
			Synchronizer.OnSaveSuccess -= EmptyStacksOnSaveSuccess;
			EmptySent(IntStackStorage, SentStack["int"], (Sent, StoreKey) => Sent.AsInt == IntStorageItem.Get(StoreKey));
			EmptySent(FloatStackStorage, SentStack["float"], (Sent, StoreKey) => Sent.AsFloat == FloatStorageItem.Get(StoreKey));
			EmptySent(StringStackStorage, SentStack["string"], (Sent, StoreKey) => (string)Sent == StringStorageItem.Get(StoreKey));
			EmptySent(BoolStackStorage, SentStack["bool"], (Sent, StoreKey) => Sent.AsBool == BoolStorageItem.Get(StoreKey));

			// For example, a server reply of version 7 stores 8, and WWWSynchronizer sends that
			// value with the next save.
			DataVersion.Set(Ver + 1).Save();
		}

		/// <summary>
		/// Walks a copy of the stack because Stack.Remove edits the cached list during the loop;
		/// the stack is saved once after the loop.
		/// </summary>
		static void EmptySent(ListStorageItem<string> Stack, JSONNode Sent, Func<JSONNode, string, bool> Unchanged){
			List<string> SentKeys = new List<string>(Sent.Keys);
			foreach(string StoreKey in new List<string>(Stack.Get())){
				if(SentKeys.Contains(StoreKey) && Unchanged(Sent[StoreKey], StoreKey)){
					Stack.Remove(StoreKey);
				}
			}
			Stack.Save();
		}


		/// <summary>
		/// Only items with PushToStack on are removed, so DataVersion survives a wipe; the four
		/// stacks are then deleted one by one, leaving nothing queued.
		/// </summary>
		public static void DeleteAllKeys(){
			foreach(StorageItem item in StorageItems){
				if(item.PushToStack){
					item.Remove();
				}
			}

			List<PurchasableVirtualItem> PurchasableVirtualItems = StoreManager.GetPurchasableVirtualItems ();
			foreach(PurchasableVirtualItem item in PurchasableVirtualItems){
				if(item is Equippable){
					Equippable Item = item as Equippable;
					if(Item.HasMultipleInstances){
						Item.ClearInstances();
					}
				}
			}

			// Remove also resets each stack's cache flag, so later pushes start from an empty
			// list.
			IntStackStorage.Remove();
			FloatStackStorage.Remove();
			BoolStackStorage.Remove();
			StringStackStorage.Remove();
		}
	}
}
