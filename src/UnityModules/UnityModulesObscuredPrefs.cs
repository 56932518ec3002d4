/*
 * A UnityModulesPrefs backend that forwards every typed read and write to the library's
 * ObscuredPrefs under the same key, in place of UnityEngine.PlayerPrefs. Bools are passed as bools
 * here, while the PlayerPrefs backend stores them as ints. StorageItem still checks for and
 * deletes keys through PlayerPrefs directly.
 */
using UnityEngine;

namespace UnityModules{
	public class UnityModulesObscuredPrefs : UnityModulesPrefs {
		protected override bool _GetBool(string key)
		{
			return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(key);
		}

		protected override float _GetFloat(string key)
		{
			return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat(key);
		}

		protected override int _GetInt(string key)
		{
			return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(key);
		}

		protected override string _GetString(string key)
		{
			return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(key);
		}

		protected override void _SetBool(string key, bool  Val)
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool (key,Val);
		}

		protected override void _SetFloat(string key, float Val)
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat (key,Val);
		}

		protected override void _SetInt (string key, int Val )
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt (key,Val);
		}

		protected override void _SetString (string key, string Val)
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString (key,Val);
		}
	}
}
