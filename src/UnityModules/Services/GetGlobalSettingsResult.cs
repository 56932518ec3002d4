using System;

namespace UnityModules.Services
{
    /// <summary>
    /// The global settings come back in the same shape as the game settings.
    /// </summary>
    [Serializable]
    public class GetGlobalSettingsResult : GetGameSettingsResult
    {
    }
}
