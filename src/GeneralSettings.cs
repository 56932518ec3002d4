/*
 * Typed read-only views over a few GameSettings strings. Each read fetches the current stored
 * value and parses it, so a value that fails to parse throws at the point of reading.
 */
using UnityEngine;

public static class GeneralSettings
{
    public static float CameraMovementSensitivity
    {
        get
        {
            return float.Parse(GameSettings.Get("CAMERA_MOVE_SENSITIVITY"));
        }
    }

    public static int InterstitialAdsShowInterval
    {
        get
        {
            return int.Parse(GameSettings.Get("INTERSTITIAL_ADS_INTERVAL"));
        }
    }

    public static float WinThreshold
    {
        get
        {
            return int.Parse(GameSettings.Get("WIN_THRESHOLD"));
        }
    }

    public static string GameVersionLabel
    {
        get
        {
            return GameSettings.Get("GAME_VERSION_LABEL");
        }
    }
}
