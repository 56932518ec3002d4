/*
 * Base for rewards that count how often each was given, under "reward." plus its name. Subclasses
 * check CanGive, which asks the schedule about that count, then deliver and call StoreAsGiven to
 * increment and save it.
 */
using UnityEngine;
using UnityModules.DB;

namespace UnityModules.Core
{
    public abstract class Reward
    {
        public string Name;
        public IntStorageItem StorageItem;
        private Schedule Schedule;

        public abstract void Give();

        public Reward(string _Name)
        {
            Name = _Name;
            StorageItem = new IntStorageItem("reward." + Name);
            Schedule = Core.Schedule.AnyTimeOnce();
        }

        protected void StoreAsGiven()
        {
            Debug.Log("Reward `" + Name + "` is given");
            // IsGiven becomes true once this count passes zero.
            StorageItem.Set(StorageItem.Get() + 1);
            StorageItem.Save();
        }

        public virtual bool CanGive()
        {
            bool canGive = Schedule.Check(StorageItem.Get());
            if (!canGive)
            {
                Debug.Log("Reward `" + Name + "` can not be given");
            }
            return canGive;
        }

        public bool IsGiven()
        {
            if (StorageItem.Get() > 0)
            {
                return true;
            }
            return false;
        }
    }
}
