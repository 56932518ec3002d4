/*
 * Parameters for API.GetGlobalSettings; Types is sent as one comma-separated value.
 */
using System.Collections.Generic;

namespace UnityModules.Services
{
    public class GetGlobalSettingsRequest : request
    {
        public string Type;
        public List<string> Types;
        public string ValueIfNull;
        public string GameVersion;
        public string os;
    }
}
