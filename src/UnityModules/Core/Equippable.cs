/*
 * Manages an item that can be equipped on its own or onto a parent item, and keeps its equip state
 * in storage. DefineSubEquippable, DefineUpgrade and AddInstance link items in both directions:
 * the child's ParentEquippables and the parent's lists. Equip state is kept in one of two places.
 * When the category equips in Category mode, it is the category's single slot. Otherwise it is
 * this item's own list of target names, where its own name means equipped with no parent. The
 * parameterless Equip, Unequip and IsEquipped use the parent count to pick the target: none means
 * the item itself, one means that parent, and more means they refuse. Multi-instance items are
 * equipped through numbered instances that are built lazily from the inventory balance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityModules.Core;
using UnityModules.DB;

namespace UnityModules.Core
{
    [Serializable]
    public class Equippable : LifeTime
    {
        public Equippable EquipOn;
        /// <summary>
        /// Upgrades defined on this item. Each one is linked back with this item as its only
        /// parent, and it is not placed in SubEquippables.
        /// </summary>
        private List<UpgradeVG> Upgrades;
        /// <summary>
        /// Items that may be equipped onto this one. DefineSubEquippable fills it, and
        /// Equip(parent) checks it through hasSubEquippable.
        /// </summary>
        private List<Equippable> SubEquippables;
        /// <summary>
        /// Names of the targets this item is equipped to, saved under the item name plus ".equip".
        /// Holding the item's own name means it is equipped with no parent. This list is not used
        /// while the category equips in Category mode.
        /// </summary>
        protected ListStorageItem<string> EquipStorage;

        public Equippable(string Name, bool MultipleInstances) : base(Name)
        {

            EquipStorage = new ListStorageItem<string>(Name + ".equip");

            ParentEquippables = new List<Equippable>();
            SubEquippables = new List<Equippable>();
            Upgrades = new List<UpgradeVG>();


            // Instances are built here from the stored balance whether or not HasMultipleInstances
            // is set. Later GetInstances calls reuse this list.
            HasMultipleInstances = MultipleInstances;
            GetInstances();
        }

        /// <summary>
        /// Items this one is registered under, through DefineSubEquippable, DefineUpgrade or
        /// AddInstance. Its count decides where the parameterless Equip, Unequip and IsEquipped
        /// act.
        /// </summary>
        public List<Equippable> ParentEquippables
        {
            get;
            private set;
        }

        public bool HasMultipleInstances
        {
            get;
            private set;
        }

        public List<EquippableInstance> Instances
        {
            get;
            private set;
        }

        /// <summary>
        /// For a multi-instance item, a new instance is created after base.Give(), and that
        /// instance's own Give result is returned in place of base's.
        /// </summary>
        public override PurchasableVirtualItem Give()
        {
            // Instances dropped by ClearInstances are rebuilt from the balance before it grows.
            GetInstances();
            PurchasableVirtualItem newItem = base.Give();
            if (HasMultipleInstances)
            {
                EquippableInstance instance = AddInstance();
                return instance.Give();
            }
            else
            {
                return newItem;
            }
        }

        /// <summary>
        /// The current count is both the name suffix and the index, so instances are numbered from
        /// 0. With a balance of 3, GetInstances builds Name.0, Name.1 and Name.2. Each instance
        /// takes this item's category and has this item as its first parent, which GetRoot reads.
        /// </summary>
        protected EquippableInstance AddInstance()
        {
            string Name = GetName() + "." + Instances.Count;
            EquippableInstance Instance = new EquippableInstance(Name, Instances.Count);
            if (Category != null)
            {
                Instance.SetCategory(Category);
            }
            Instance.DefineParentEquippable(this);
            Instances.Add(Instance);
            return Instance;
        }

        /// <summary>
        /// Returns the first instance whose stored targets include the parent's name, or null when
        /// there is none. The overload without arguments looks for instances equipped to this root
        /// itself.
        /// </summary>
        public EquippableInstance GetEquippedInstance(Equippable parent)
        {
            foreach (EquippableInstance item in Instances)
            {
                if (item.IsEquipped(parent))
                {
                    return item;
                }
            }
            return null;
        }

        public EquippableInstance GetEquippedInstance()
        {
            return GetEquippedInstance(this);
        }

        /// <summary>
        /// Builds the list only when it is null (on the first call, or after ClearInstances),
        /// adding one instance per unit of balance. Otherwise it returns the same list, so
        /// instances added by Give stay in it.
        /// </summary>
        public List<EquippableInstance> GetInstances()
        {
            if (Instances == null)
            {
                Instances = new List<EquippableInstance>();
                for (int i = 0; i < Inventory.GetBalance(); i++)
                {
                    AddInstance();
                }
            }
            return Instances;
        }

        /// <summary>
        /// The next GetInstances or Give rebuilds the list from the balance. Until then, members
        /// that read Instances directly, such as hasInstance and GetEquippedInstance, find null.
        /// </summary>
        public void ClearInstances()
        {
            Instances = null;
        }

        /// <summary>
        /// Returns false when CanEquip fails or the item has instances. With no parents, it raises
        /// the equipped event with a null parent and then stores its own name. With exactly one
        /// parent it goes through Equip(parent). With two or more it refuses, because the target is
        /// ambiguous.
        /// </summary>
        public virtual bool Equip()
        {
            if (!CanEquip())
            {
                Debug.LogWarning("Cann't Equip " + GetName());
                return false;
            }
            if (HasMultipleInstances)
            {
                Debug.LogWarning("Anonymous equipment happend, " + GetName() +
                    " has instances, you should equip an istance");
                return false;
            }

            if (ParentEquippables.Count == 0)
            {
                Core.Events.InvokeItemEquipped(this, null);
                return Equip(GetName());
            }
            else
            {
                if (ParentEquippables.Count > 1)
                {
                    Debug.LogWarning("Anonymous equipment happend, " + GetName() + " is connected to " + ParentEquippables.Count + " Equippable");
                    return false;
                }
                return Equip(ParentEquippables.First());
            }
        }
        /// <summary>
        /// In Category mode the category holds one slot naming the equipped item, so the category's
        /// other items are unequipped first and val is ignored. Otherwise val is added to this
        /// item's list only if it is absent, so equipping twice to the same target stores it once.
        /// Always returns true.
        /// </summary>
        protected virtual bool Equip(string val)
        {
            if (Category != null && Category.GetEquipMode() == EquipModeType.Category)
            {
                UnequipOthersByCategory();
                Category.EquipStorage.Set(GetName());
                Category.EquipStorage.Save();
            }
            else
            {
                if (!EquipStorage.Contains(val))
                {
                    EquipStorage.Add(val);
                    EquipStorage.Save();
                }
            }
            return true;
        }

        /// <summary>
        /// Checks run in order: CanEquip(parent), then whether this item is one of the parent's
        /// sub-equippables. In Parent mode, items of the same category already equipped to this
        /// parent are unequipped, so a parent holds one per category. The event fires only after
        /// the state is stored.
        /// </summary>
        public virtual bool Equip(Equippable parent)
        {
            if (!CanEquip(parent))
            {
                return false;
            }
            else
            {
                if (!parent.hasSubEquippable(this))
                {
                    Debug.LogWarning("Forbidden equipment, Tried to equip `" + GetName() +
                        "` to `" + parent.GetName() + "` which is not allowed;");

                    return false;
                }

                if (Category != null && Category.GetEquipMode() == EquipModeType.Parent)
                {
                    UnequipBrothersByParent(parent);
                }

                bool equipped = Equip(parent.GetName());
                if (equipped)
                {
                    Core.Events.InvokeItemEquipped(this, parent);
                }
                return equipped;
            }
        }

        /// <summary>
        /// Calls the parameterless Unequip on every other Equippable in the category and skips
        /// items of other types. A brother that is not equipped returns false and is left
        /// unchanged.
        /// </summary>
        protected void UnequipOthersByCategory()
        {
            List<PurchasableVirtualItem> Brothers = Category.GetPurchasableVirtualItems();

            foreach (PurchasableVirtualItem item in Brothers)
            {
                if (item == this)
                {
                    continue;
                }
                if (item is Equippable)
                {
                    (item as Equippable).Unequip();
                }
            }
        }

        /// <summary>
        /// Unequips only brothers that share this item's category and are equipped to this parent,
        /// and only from this parent. Their equips on other parents stay.
        /// </summary>
        protected virtual void UnequipBrothersByParent(Equippable parent)
        {
            List<Equippable> subEquippables = parent.GetSubEquippables(Category);

            foreach (Equippable item in subEquippables)
            {
                if (item == this || !item.IsEquipped(parent))
                {
                    continue;
                }

                item.Unequip(parent);
            }
        }
        /// <summary>
        /// Returns the live list, not a copy, so a caller that changes it changes this item's
        /// relations.
        /// </summary>
        public List<Equippable> GetSubEquippables()
        {
            return SubEquippables;
        }

        /// <summary>
        /// Returns null when no category has that name. In the Category overload, by contrast, null
        /// means no filter.
        /// </summary>
        public virtual List<Equippable> GetSubEquippables(string CategoryName)
        {
            Category c = CategoriesManager.GetCategory(CategoryName);
            if (c == null)
            {
                return null;
            }
            else
            {
                return GetSubEquippables(c);
            }

        }

        /// <summary>
        /// A null category returns the live list. Otherwise it returns a new list holding only the
        /// sub-equippables of that category, in the order they were defined.
        /// </summary>
        public virtual List<Equippable> GetSubEquippables(Category c)
        {
            if (c == null)
            {
                return SubEquippables;
            }
            else
            {
                List<Equippable> li = new List<Equippable>();
                foreach (Equippable item in SubEquippables)
                {
                    if (item.Category == c)
                    {
                        li.Add(item);
                    }
                }

                return li;
            }
        }

        public virtual List<UpgradeVG> GetUpgrades()
        {
            return Upgrades;
        }

        /// <summary>
        /// Filters the result of the virtual GetUpgrades, so an override of that method changes
        /// this result too. A null category returns that list unfiltered.
        /// </summary>
        public virtual List<UpgradeVG> GetUpgrades(Category c)
        {
            List<UpgradeVG> li = GetUpgrades();
            if (c == null)
            {
                return li;
            }
            List<UpgradeVG> Filtered = new List<UpgradeVG>();
            foreach (UpgradeVG item in li)
            {
                if (item.Category == c)
                {
                    Filtered.Add(item);
                }
            }
            return Filtered;
        }

        /// <summary>
        /// A new list, so the upgrades are never added to SubEquippables itself.
        /// </summary>
        public virtual List<Equippable> GetSubEquippablesAndUpgrades(Category c)
        {
            List<Equippable> li = new List<Equippable>(GetSubEquippables(c));
            foreach (UpgradeVG item in GetUpgrades(c))
            {
                li.Add(item);
            }
            return li;
        }

        /// <summary>
        /// Checks the current Instances list without rebuilding it.
        /// </summary>
        public bool hasInstance(EquippableInstance item)
        {
            return Instances.Contains(item);
        }

        public bool hasSubEquippable(Equippable item)
        {
            return SubEquippables.Contains(item);
        }

        public bool hasUpgrade(UpgradeVG item)
        {
            return GetUpgrades().Contains(item);
        }

        /// <summary>
        /// Returns the first upgrade, in definition order, whose Previous is null (the start of an
        /// upgrade chain), or null when there is none.
        /// </summary>
        public UpgradeVG GetFirstUpgrade()
        {
            foreach (UpgradeVG item in GetUpgrades())
            {
                if (item.Previous == null)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null with a warning for a multi-instance item. For each upgrade in order, a
        /// multi-instance upgrade counts when any of its instances is equipped to this item. A
        /// single upgrade counts when it is itself equipped here. The first match wins.
        /// </summary>
        public UpgradeVG GetCurrentUpgrade()
        {
            if (HasMultipleInstances)
            {
                Debug.LogWarning("`" + GetName() + "` Has Multiple Instances, so You should call `GetCurrentUpgrade()` on an instance");
                return null;
            }

            foreach (UpgradeVG item in GetUpgrades())
            {
                if (item.HasMultipleInstances)
                {
                    List<EquippableInstance> li = item.GetInstances();
                    foreach (EquippableInstance Instance in li)
                    {
                        if (Instance.IsEquipped(this))
                        {
                            return item;
                        }
                    }
                }
                else
                {
                    if (item.IsEquipped(this))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when no category has that name.
        /// </summary>
        public Equippable GetCurrentSubEquipped(string CategoryName)
        {
            Category c = CategoriesManager.GetCategory(CategoryName);
            if (c == null)
            {
                return null;
            }
            else
            {
                return GetCurrentSubEquipped(c);
            }
        }

        /// <summary>
        /// Runs the same search as GetCurrentUpgrade, over the sub-equippables of the category or
        /// over all of them when the category is null. It returns the item, not the matching
        /// instance.
        /// </summary>
        public Equippable GetCurrentSubEquipped(Category cat)
        {

            foreach (Equippable item in GetSubEquippables(cat))
            {
                if (item.HasMultipleInstances)
                {
                    List<EquippableInstance> li = item.GetInstances();
                    foreach (EquippableInstance Instance in li)
                    {
                        if (Instance.IsEquipped(this))
                        {
                            return item;
                        }
                    }
                }
                else
                {
                    if (item.IsEquipped(this))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false when not currently equipped, which includes every multi-instance item,
        /// since IsEquipped reports false for those. The target follows the same rule as Equip:
        /// itself with no parents, the single parent with one, and refusal with two or more.
        /// </summary>
        public virtual bool Unequip()
        {
            if (!IsEquipped())
            {
                return false;
            }

            if (ParentEquippables.Count == 0)
            {
                return Unequip(GetName());
            }
            else
            {
                if (ParentEquippables.Count > 1)
                {
                    Debug.LogWarning("Anonymous equipment happend, " + GetName() + " is connected to " + ParentEquippables.Count + " Equippable");
                    return false;
                }
                return Unequip(ParentEquippables.First());
            }
        }

        /// <summary>
        /// Category mode clears and saves the category slot, as the Equip path sets and saves it.
        /// </summary>
        private bool Unequip(string val)
        {
            if (Category != null && Category.GetEquipMode() == EquipModeType.Category)
            {
                Category.EquipStorage.Set(string.Empty);
                Category.EquipStorage.Save();
            }
            else
            {
                EquipStorage.Remove(val);
                EquipStorage.Save();
            }

            return true;
        }

        public bool Unequip(Equippable parent)
        {
            return Unequip(parent.GetName());
        }
        /// <summary>
        /// Returns false with a warning for multi-instance items and for items with two or more
        /// parents. Otherwise it checks the state for the item itself or for its single parent.
        /// </summary>
        public virtual bool IsEquipped()
        {
            if (HasMultipleInstances)
            {
                Debug.LogWarning("Use `GetEquippedInstance` instead of IsEquipped, for objects having instances");
                return false;
            }

            if (ParentEquippables.Count == 0)
            {
                return IsEquipped(GetName());
            }
            else
            {
                if (ParentEquippables.Count > 1)
                {
                    Debug.LogWarning("Anonymous equipment happend, " + GetName() + " is connected to " + ParentEquippables.Count + " Equippable");
                    return false;
                }
                return IsEquipped(ParentEquippables.First());
            }
        }

        /// <summary>
        /// In Category mode the argument is ignored and the answer is whether the category slot
        /// holds this item's name. Otherwise the answer is whether val is in this item's list.
        /// </summary>
        protected bool IsEquipped(string val)
        {
            if (Category != null && Category.GetEquipMode() == EquipModeType.Category)
            {
                if (Category.EquipStorage.Get() == GetName())
                {
                    return true;
                }
                return false;
            }
            else
            {
                return EquipStorage.Contains(val);
            }
        }

        public bool IsEquipped(Equippable parent)
        {
            return IsEquipped(parent.GetName());
        }

        /// <summary>
        /// False when the balance is zero or below, or when the parameterless IsEquipped already
        /// reports true.
        /// </summary>
        public bool CanEquip()
        {
            if (Inventory.GetBalance() <= 0)
            {
                return false;
            }
            if (IsEquipped())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails when the parent's balance is exactly zero, when the parent has instances (one of
        /// those must be the target instead), when this item's balance is zero or below, or when
        /// the item is already equipped to this parent.
        /// </summary>
        public virtual bool CanEquip(Equippable parent)
        {
            if (parent.Inventory.GetBalance() == 0)
            {
                Debug.LogWarning("Forbidden equipment, Tried to equip `" + GetName() +
                    "` to `" + parent.GetName() + "` while `" + parent.GetName() + "`.Inventory.Balance=0;");
                return false;
            }
            else
            {
                if (parent.HasMultipleInstances)
                {
                    Debug.LogWarning("Forbidden equipment, You must equip `" + GetName() +
                        "` to `" + parent.GetName() + "` as instance;");
                    return false;
                }
                if (Inventory.GetBalance() <= 0)
                {
                    return false;
                }
                if (IsEquipped(parent))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// An upgrade may have only one parent, so a second DefineUpgrade for the same upgrade is
        /// refused with a warning.
        /// </summary>
        public void DefineUpgrade(UpgradeVG upgrade)
        {
            if (upgrade.ParentEquippables != null && upgrade.ParentEquippables.Count > 0)
            {
                Debug.LogWarning("Unable to Add upgrade " + upgrade.GetName() + " to more than one parent");
                return;
            }
            upgrade.DefineParentEquippable(this);
            Upgrades.Add(upgrade);
        }

        /// <summary>
        /// Links both sides: the child is listed here and this item is added to the child's
        /// parents. Self-links are ignored. There is no duplicate check, so defining the same pair
        /// twice lists it twice, and the child's parameterless Equip then sees two parents.
        /// </summary>
        public void DefineSubEquippable(Equippable equippable)
        {
            if (equippable == this)
            {
                return;
            }
            SubEquippables.Add(equippable);
            equippable.DefineParentEquippable(this);
        }

        /// <summary>
        /// This method is private but is called on other objects of the same class. A self-link is
        /// ignored.
        /// </summary>
        private void DefineParentEquippable(Equippable equippable)
        {
            if (equippable == this)
            {
                return;
            }
            ParentEquippables.Add(equippable);
        }
    }
}
