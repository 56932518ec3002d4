/*
 * Whether a higher or a lower score ranks as the better one.
 */
namespace UnityModules.Core
{
    public enum ScoreType
    {
        MoreIsBetter,
        LowerIsBetter
    }
}
