namespace UnityModules.Core
{
    /// <summary>
    /// How equipping an item of a category affects the other items: Manual leaves them alone,
    /// Category keeps one equipped item per category, Parent keeps one per category on each parent.
    /// </summary>
    public enum EquipModeType
    {
        Manual,
        Category,
        Parent
    }
}
