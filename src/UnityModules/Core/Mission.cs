/*
 * Base for goals tied to a gate: when the gate raises OnGateOpened, the mission increments a
 * stored completion count under "mission." plus its name and gives its rewards. Subclasses must
 * assign Gate before calling SubscribeToEvents, which attaches the mission's handler and then asks
 * the gate to subscribe to its own sources. The schedule judges availability against the stored
 * count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityModules.DB;

namespace UnityModules.Core
{
    public abstract class Mission
    {
        private string Name;
        public Gate Gate;
        private Schedule Schedule;
        public bool IsSubscribedToEvents { get; protected set; }
        public bool IsPrimary { get; protected set; }

        public IntStorageItem StorageItem;

        public Mission (string _Name, List<Reward> _Rewards, bool _IsPrimary)
        {
            Name = _Name;
            Rewards = _Rewards;
            // No constructor takes another schedule, so every mission uses this one.
            Schedule = Core.Schedule.AnyTimeOnce();
            IsPrimary = _IsPrimary;

            StorageItem = new IntStorageItem("mission." + Name);
        }

        public Mission(string _Name, List<Reward> _Rewards)
            : this(_Name, _Rewards, true) { }  

        public List<Reward> Rewards { get; private set; }

        // override this
        public virtual bool IsAvailable()
        {
            return Schedule.Check(StorageItem.Get());
        }

        public virtual bool IsCompleted()
        {
            if (StorageItem.Get() > 0)
            {
                return true;
            }
            return false;
        }

        public virtual void Complete()
        {
            if (!IsAvailable())
            {
                Debug.Log("`" + Name + "` mission is not available");
                return;
            }
            // This is the checked path; ForceComplete skips both the availability check and the
            // gate's CanOpen.
            if (!Gate.IsOpen()) Gate.Open();
        }

        public void ForceComplete()
        {
            Gate.ForceOpen();
        }

        public virtual void SubscribeToEvents()
        {
            IsSubscribedToEvents = true;
            Gate.OnGateOpened += MissionIsCompleted;
            // The gate may already have subscribed in its own constructor; the gates here remove
            // their handler before adding it, so this call does not double it.
            Gate.SubscribeToEvents();
        }
        
        private void MissionIsCompleted(Gate gate)
        {
            // The count is saved before rewards are given, so a reward handler reading IsCompleted
            // already sees true.
            StorageItem.Set(StorageItem.Get() + 1);
            StorageItem.Save();

            // A null reward list is allowed and gives nothing.
            if (Rewards != null)
            {
                foreach (Reward reward in Rewards)
                {
                    reward.Give();
                }
            }
        }

        public virtual void UnsubscribeFromEvents()
        {
            IsSubscribedToEvents = false;
            Gate.OnGateOpened -= MissionIsCompleted;
            Gate.UnsubscribeFromEvents();
        }

        public virtual void ParentLevelIsStarted(Level level) { }
        public virtual void ParentLevelIsEnded(Level level) { }

        public override string ToString()
        {
            return Name;
        }

        // should not be used in COMPLETED missions
        public virtual bool IsReadyToComplete()
        {
            return Gate.IsReadyToOpen();
        }
    }
}
