/*
 * A UnityModulesPrefs backend that stores values in UnityEngine.PlayerPrefs under the caller's
 * key; PlayerPrefs has no bool type, so bools are kept as ints.
 */
using UnityEngine;

namespace UnityModules{
	public class UnityModulesUnityPlayerPrefs : UnityModulesPrefs {

		protected override bool _GetBool(string key)
		{
			int storedValue = UnityEngine.PlayerPrefs.GetInt (key);
			// Any nonzero int reads as true, and a missing key returns PlayerPrefs's default of 0,
			// so it reads as false.
			if(storedValue == 0){
				return false;
			}
			return true;
		}

		protected override float _GetFloat(string key)
		{
			return UnityEngine.PlayerPrefs.GetFloat (key);
		}

		protected override int _GetInt(string key)
		{
			return UnityEngine.PlayerPrefs.GetInt (key);
		}

		protected override string _GetString(string key)
		{
			return UnityEngine.PlayerPrefs.GetString (key);
		}

		protected override void _SetBool(string key, bool  Val)
		{
			if(Val){
				// True is written as 1 and false as 0, to match the read above.
				UnityEngine.PlayerPrefs.SetInt (key, 1);
			}else{
				UnityEngine.PlayerPrefs.SetInt (key, 0);
			}
		}

		protected override void _SetFloat(string key, float Val)
		{
			UnityEngine.PlayerPrefs.SetFloat (key, Val);
		}

		protected override void _SetInt (string key, int Val )
		{
			UnityEngine.PlayerPrefs.SetInt (key, Val);
		}

		protected override void _SetString (string key, string Val)
		{
			UnityEngine.PlayerPrefs.SetString (key, Val);
		}
	}
}
