using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace UnityModules.DB
{
	/// <summary>
	/// A key/value map stored as one JSON string under Name; values are kept as invariant text, so
	/// a missing or unreadable key reads as 0, 0f, false or null. It is loaded lazily on first
	/// use, and changes stay in memory until Save.
	/// </summary>
	public class DictionaryStorageItem : StorageItem {

		Dictionary<string, string> Value;

		public DictionaryStorageItem(string Name) : base(Name){
		}

		public int GetInt(string key){
			int val;
			int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out val);
			return val;
		}

		public float GetFloat(string key){
			float val;
			float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out val);
			return val;
		}

		public bool GetBool(string key){
			return GetString(key) == "1";
		}

		public string GetString(string key){
			string val;
			Get().TryGetValue(key, out val);
			return val;
		}

		public void SetInt(string key, int val){
			SetString(key, val.ToString(CultureInfo.InvariantCulture));
		}

		public void SetFloat(string key, float val){
			SetString(key, val.ToString(CultureInfo.InvariantCulture));
		}

		public void SetBool(string key, bool val){
			SetString(key, val ? "1" : "0");
		}

		public void SetString(string key, string val){
			Get()[key] = val;
		}

		Dictionary<string, string> Get(){
			if(CheckedInLocalStorage){
				return Value;
			}

			Value = new Dictionary<string, string>();
			if(IsPreviouslyStored()){
				// The stored text has the ToStore shape that Save writes, {"K":[...],"V":[...]}.
				ToStore Stored = JsonUtility.FromJson<ToStore>(UnityModulesPrefs.GetString(Name));
				for(int i = 0; i < Stored.K.Count; i++){
					Value[Stored.K[i]] = Stored.V[i];
				}
			}
			CheckedInLocalStorage = true;
			return Value;
		}

		public override void Save(){
			ToStore Stored = new ToStore(){
				K = new List<string>(Get().Keys),
				V = new List<string>(Get().Values)
			};
			UnityModulesPrefs.SetString(Name, JsonUtility.ToJson(Stored));
			if(PushToStack)
				StorageItemsManager.PushToStringStack(Name);
		}

		[System.Serializable]
		class ToStore {
			public List<string> K;
			public List<string> V;
		}
	}
}
