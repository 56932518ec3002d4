/*
 * Provides a swappable key-value preferences store. The static Get and Set methods forward to one
 * shared backend instance. That instance is created lazily as a UnityModulesUnityPlayerPrefs on
 * first use, unless Activate has already installed another subclass. Calling Activate again
 * replaces the backend for every later call, so it should run before any Get or Set that needs the
 * chosen backend.
 */
using UnityEngine;

namespace UnityModules
{
    public abstract class UnityModulesPrefs
    {
        /// <summary>
        /// Shared backend; null until Instance is first read or Activate runs.
        /// </summary>
        private static UnityModulesPrefs _Instance;
        /// <summary>
        /// Subclasses supply storage for each value type here; the public static wrappers call
        /// these on Instance.
        /// </summary>
        protected abstract int _GetInt(string key);
        protected abstract void _SetInt(string key, int Val);
        protected abstract float _GetFloat(string key);
        protected abstract void _SetFloat(string key, float Val);
        protected abstract bool _GetBool(string key);
        protected abstract void _SetBool(string key, bool Val);
        protected abstract string _GetString(string key);
        protected abstract void _SetString(string key, string Val);

        public static UnityModulesPrefs Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new UnityModulesUnityPlayerPrefs();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Replaces any existing backend with a new T; the new() constraint requires a public
        /// parameterless constructor.
        /// </summary>
        public static void Activate<T>() where T : UnityModulesPrefs, new()
        {
            _Instance = new T();
        }

#region Static Methods
        public static int GetInt(string key)
        {
            return Instance._GetInt(key);
        }

        public static void SetInt(string key, int Val)
        {
            Instance._SetInt(key, Val);
        }

        public static float GetFloat(string key)
        {
            return Instance._GetFloat(key);
        }

        public static void SetFloat(string key, float Val)
        {
            Instance._SetFloat(key, Val);
        }

        public static bool GetBool(string key)
        {
            return Instance._GetBool(key);
        }

        public static void SetBool(string key, bool Val)
        {
            Instance._SetBool(key, Val);
        }

        public static string GetString(string key)
        {
            return Instance._GetString(key);
        }

        public static void SetString(string key, string Val)
        {
            Instance._SetString(key, Val);
        }
#endregion
    }
}
