/*
 * Request and reply for API.GetGameTexts. After deserialization, StringValues entries are split on
 * ":|:" into the Values dictionary.
 */
using System;
using System.Collections.Generic;
using UnityModules.DB;
using UnityEngine;

namespace UnityModules.Services
{
    public class GetGameTextsRequest : request
    {
        public int LastUpdateTime;
        public int LastUpdateVersion;
        public string Lang;
    }

    [Serializable]
    public class GetGameTextsResult : result, ISerializationCallbackReceiver
    {
        public int UpdateTime;
        public int UpdateVersion;
        public string[] StringValues;
        public Dictionary<string, string> Values;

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
                    // Text after a second separator is dropped, since only split[1] is kept. A
                    // missing separator or a duplicate key throws and ends the rebuild.
                    string[] split = s.Split(new string[] {":|:"}, StringSplitOptions.None);
                    Values.Add(split[0], split[1]);
                }
            }
        }
    }
}
