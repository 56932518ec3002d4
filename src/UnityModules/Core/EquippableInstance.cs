/*
 * Represents a numbered copy of a multi-instance item, created by the root's AddInstance with the
 * root as its first parent. An instance is equipped to at most one target at a time: equipping
 * stores a one-name list, and unequipping clears it. The target can be its own root, a plain item
 * or another instance. When the target is an instance, the rules of that instance's root apply.
 * Sub-equippables and upgrades are read from the root, so all instances of one item share them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace UnityModules.Core
{
    [System.Serializable]
    public class EquippableInstance : Equippable
    {
        int Index;
        /// <summary>
        /// Passes false, so an instance is a single item and can be equipped directly.
        /// </summary>
        public EquippableInstance(string Name, int _Index) : base(Name, false)
        {
            Index = _Index;
        }

        /// <summary>
        /// In Category mode the slot receives the target name rather than the instance name, and
        /// the instance's own list is written as well.
        /// </summary>
        protected override bool Equip(string val)
        {
            if (Category != null && Category.GetEquipMode() == EquipModeType.Category)
            {
                UnequipOthersByCategory();
                Category.EquipStorage.Set(val);
                Category.EquipStorage.Save();
            }
            // An instance has one target, so equipping it to another parent moves it there.
            if (!EquipStorage.Contains(val))
            {
                EquipStorage.Set(new List<string> { val });
                EquipStorage.Save();
            }
            return true;
        }


        /// <summary>
        /// Unlike the base rule, a parent that has instances is accepted when this instance is one
        /// of them, which is how an instance equips to its own root. A parent that is itself an
        /// instance passes here, and Equip then checks that parent's root.
        /// </summary>
        public override bool CanEquip(Equippable parent)
        {
            if (parent == null)
            {
                Debug.Log(parent);
                return false;
            }

            if (parent.Inventory.GetBalance() == 0)
            {
                Debug.LogWarning("Forbidden equipment, Tried to equip `" + GetName() +
                    "` to `" + parent.GetName() + "` while `" + parent.GetName() + "`.Inventory.Balance=0;");
                return false;
            }
            else if (parent.HasMultipleInstances && !parent.hasInstance(this))
            {
                Debug.LogWarning("Forbidden equipment, Tried to equip `" + GetName() +
                    "` to `" + parent.GetName() + "` as instance while it's not defined like this;");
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
        /// <summary>
        /// Needs at least one parent, because First() throws InvalidOperationException on an empty
        /// list.
        /// </summary>
        public Equippable GetRoot()
        {
            return ParentEquippables.First();
        }
        /// <summary>
        /// For an instance parent, permission comes from that parent's root: an upgrade root must
        /// be one of its upgrades, and any other root one of its sub-equippables. A parent that is
        /// not an instance is checked only by CanEquip. The event reports roots and fires before
        /// the state is stored. Example: sword.0 onto shield.1 reports (sword, shield), and sword.0
        /// onto sword reports (sword, null).
        /// </summary>
        public override bool Equip(Equippable parent)
        {
            Equippable root = GetRoot();
            Equippable parentRoot = parent;
            if (!CanEquip(parent))
            {
                return false;
            }
            else
            {
                if (parent != null && parent is EquippableInstance)
                {
                    parentRoot = parent.ParentEquippables.First();
                    if (root is UpgradeVG)
                    {
                        if (!parentRoot.hasUpgrade(root as UpgradeVG))
                        {
                            Debug.LogWarning("Forbidden equipment, Tried to equip the upgrade `" + GetName() +
                                "` to `" + parent.GetName() + "` which is not allowed;");
                            return false;
                        }
                    }
                    else if (!parentRoot.hasSubEquippable(root))
                    {
                        Debug.LogWarning("Forbidden equipment, Tried to equip `" + GetName() +
                            "` to `" + parent.GetName() + "` which is not allowed;");
                        return false;
                    }
                }
                if (Category != null && Category.GetEquipMode() == EquipModeType.Parent)
                {
                    UnequipBrothersByParent(parent);
                }

                // parentRoot is the parent, or its root when the parent is an instance; equipped to
                // its own root, the event reports no parent.
                if (root == parentRoot)
                {
                    Core.Events.InvokeItemEquipped(root, null);
                }
                else
                {

                    Core.Events.InvokeItemEquipped(root, parentRoot);
                }

                return Equip(parent.GetName());
            }
        }

        /// <summary>
        /// Unequips every instance of other items in this category, whether sub-equippables or
        /// upgrades of the parent, that is equipped to this parent. Instances of this instance's
        /// own root are left alone.
        /// </summary>
        protected override void UnequipBrothersByParent(Equippable parent)
        {
            Equippable root = GetRoot();
            List<Equippable> subEquippables = parent.GetSubEquippablesAndUpgrades(Category);

            foreach (Equippable item in subEquippables)
            {
                if (item == root)
                {
                    continue;
                }
                List<EquippableInstance> instances = item.GetInstances();
                foreach (EquippableInstance ins in instances)
                {
                    if (ins.IsEquipped(parent))
                    {
                        ins.Unequip();
                    }
                }
            }
        }

        public override bool IsEquipped()
        {
            // Equipped means exactly one stored target. An instance never holds more than one,
            // because equipping replaces its target and unequipping clears it.
            if (EquipStorage.Count == 1)
            {
                return true;
            }
            return false;
        }

        public override bool Unequip()
        {
            if (!IsEquipped())
            {
                return false;
            }
            // Clear saves the emptied list itself.
            EquipStorage.Clear();
            return true;
        }

        /// <summary>
        /// Delegates to the root, so every instance sees the root's upgrade and sub-equippable
        /// lists.
        /// </summary>
        public override List<UpgradeVG> GetUpgrades(Category c)
        {
            return GetRoot().GetUpgrades(c);
        }

        public override List<UpgradeVG> GetUpgrades()
        {
            return GetRoot().GetUpgrades();
        }

        public override List<Equippable> GetSubEquippables(Category c)
        {
            return GetRoot().GetSubEquippables(c);
        }

        public override List<Equippable> GetSubEquippables(string name)
        {
            return GetRoot().GetSubEquippables(name);
        }
    }
}
