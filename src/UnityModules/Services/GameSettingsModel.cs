/*
 * Request and reply for API.GetGameSettings. Unity's serializer cannot fill a Dictionary, so the
 * reply arrives as StringValues entries that are rebuilt into Values after deserialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityModules.Services
{
    public class GetGameSettingsRequest : request
    {
        public string GameVersion;
        public string os;
        public int LastUpdateTime;
        public int LastUpdateVersion;
    }

    [Serializable]
    public class GetGameSettingsResult : result, ISerializationCallbackReceiver
    {
        public int UpdateTime;
        public int UpdateVersion;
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
                    // Each entry is split on ":|:". For example "music:|:on" stores
                    // Values["music"] = "on". An entry without the separator throws on split[1],
                    // and a repeated key throws from Dictionary.Add.
                    string[] split = s.Split(new string[] {":|:"}, StringSplitOptions.None);
                    Values.Add(split[0], split[1]);
                }
            }
        }
    }
}
