using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityModules.Services
{
    [Serializable]
    public class GetGlobalSettingsResult : result, ISerializationCallbackReceiver
    {
        public int UpdateTime;
        public int UpdateVersion;
        /// <summary>
        /// Rebuilt from StringValues after every deserialize, because JsonUtility does not fill
        /// dictionaries.
        /// </summary>
        public Dictionary<string, string> Values;
        public string[] StringValues;

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            Values = new Dictionary<string, string>();

            if (StringValues != null)
            {
                foreach (string s in StringValues)
                {
                    // Each entry is a "key:|:value" pair.
                    string[] split = s.Split(new string[] {":|:"}, StringSplitOptions.None);
                    Values.Add(split[0], split[1]);
                }
            }
        }
    }
}
