/*
 * Names the social platforms; Facebook reports its member on init.
 */
namespace UnityModules.Network
{
    public enum PlatformType
    {
        Facebook
    }
}
