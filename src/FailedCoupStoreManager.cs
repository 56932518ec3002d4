/*
 * Defines the two currencies and the purchasable point packs. InitLevelUp has to run before
 * InitStore, because each pack is built from the Points object and would otherwise receive null. A
 * balance listener on Points triggers the profile panel's points animation. IncreaseAddedPower
 * keeps the other currency at or below 1000.
 */
using UnityEngine;
using UnityModules.Core;
using UnityModules.Commerce;

public class FailedCoupStoreManager
{
    public static VirtualCurrency Points;
    public static VirtualCurrency AddedPower;
    private static Category _PacksCategory;

    public static Category PacksCategory
    {
        get
        {
            // Looked up by name on first use and cached. A null result is not cached, so the
            // lookup repeats until the category exists.
            if (_PacksCategory != null) return _PacksCategory;

            _PacksCategory = CategoriesManager.GetCategory("Packs");
            return _PacksCategory;
        }
    }

    public static void InitStore()
    {
        Category Packs = new Category("Packs", EquipModeType.Manual);

        VirtualCurrencyPack cp0 = new VirtualCurrencyPack("package1", Points, 500);
        cp0.SetCategory(Packs);
		cp0.AddPrice(1.99f);

        VirtualCurrencyPack cp1 = new VirtualCurrencyPack("package2", Points, 1500);
        cp1.SetCategory(Packs);
        cp1.AddPrice(2.99f);

        VirtualCurrencyPack cp2 = new VirtualCurrencyPack("package3", Points, 3000);
        cp2.SetCategory(Packs);
        cp2.AddPrice(3.99f);

        VirtualCurrencyPack cp3 = new VirtualCurrencyPack("package4", Points, 6000);
        cp3.SetCategory(Packs);
		cp3.AddPrice(4.99f);

		// Grants the same 6000 points as the previous pack, but its price is registered as
		// non-consumable.
		VirtualCurrencyPack cp4 = new VirtualCurrencyPack("package5_no_ads", Points, 6000);
		cp4.SetCategory(Packs);
		cp4.AddPrice(5.99f, UnityModulesIAPProductType.Nonconsumable);
	}

    public static void InitLevelUp()
    {
        Points = new VirtualCurrency("points");
		Points.Inventory.OnBalanceChanged += PointsBalanceChanged;

		AddedPower = new VirtualCurrency("added_power");
	}


    private static void PointsBalanceChanged(InventoryItem item, int Amount)
    {
        if(PlayerProfileUI.Instance != null)
            PlayerProfileUI.Instance.AnimatePointsChange();
    }


    /// <summary>
    /// Caps the balance at 1000. With a balance of 900, adding 250 sets it to 1000 rather than
    /// 1150. A balance already at 1000 returns at once.
    /// </summary>
    public static void IncreaseAddedPower(int Val)
    {
        float tot = AddedPower.Inventory.GetBalance();
        if (tot == 1000) return;
        if (tot + Val > 1000)
            AddedPower.Inventory.SetBalance(1000);
        else
            AddedPower.Inventory.Increase(Val);
    }
}
