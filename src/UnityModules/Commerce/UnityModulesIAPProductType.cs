namespace UnityModules.Commerce
{
    /// <summary>
    /// Consumable products can be bought again and again; a non-consumable one is bought once.
    /// </summary>
    public enum UnityModulesIAPProductType
    {
        Consumable,
        Nonconsumable
    }
}
