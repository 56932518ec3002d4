/*
 * Persistent one-way switches that open on game events and notify listeners. Each gate stores its
 * open state under "gate." plus its name; concrete gates subscribe to their sources while closed,
 * and every opening goes through ForceOpen, which unsubscribes, stores true and raises the global
 * then the instance OnGateOpened. GatesListAND and GatesListOR combine child gates by listening to
 * each child's OnGateOpened.
 */
using System.Collections.Generic;
using UnityModules.DB;

namespace UnityModules.Core
{
    public abstract class Gate
    {
        private string Name;
        public BoolStorageItem StorageItem;
        public LevelUpEvents.GateOpen OnGateOpened;

        public abstract void SubscribeToEvents();
        public abstract void UnsubscribeFromEvents();

        public Gate(string _Name) {
            Name = _Name;
            StorageItem = new BoolStorageItem("gate." + Name);
        }

        public virtual bool IsOpen()
        {
            // A key that was never written counts as closed without its value being consulted.
            return StorageItem.IsPreviouslyStored() && StorageItem.Get() == true;
        }

        public void ForceOpen()
        {
            // Handlers are removed even when the gate is already open; a repeated call returns
            // below without raising events again.
            UnsubscribeFromEvents();
            if (IsOpen())
            {
                return;
            }
            StorageItem.Set(true);
            // The open state is set and saved before either event is raised, so listeners run
            // after it is recorded.
            StorageItem.Save();

            LevelUpEvents.TriggerOnGateOpened(this);
            if (OnGateOpened != null) OnGateOpened(this);
        }

        public void Open()
        {
            // Base CanOpen is true only while closed, so Open on an open gate does nothing;
            // ScheduleGate replaces this rule.
            if (CanOpen())
            {
                ForceOpen();
            }
        }

        public virtual bool CanOpen()
        {
            if (IsOpen())
            {
                return false;
            }
            return true;
        }

        // can be used in missions
        public virtual bool IsReadyToOpen()
        {
            if (IsOpen())
            {
                return true;
            }
            return false;
        }

        public override string ToString() {
            return Name;
        }
    }

    public abstract class GatesList : Gate
    {
        public List<Gate> Gates = new List<Gate>();

        public GatesList(string _Name, List<Gate> _Gates)
            : base(_Name)
        {
            // Assigns the caller's list by reference, so later changes to it affect this gate; a
            // null list makes the subscribe loop throw.
            Gates = _Gates;
        }
    }

    public class GatesListAND : GatesList
    {
        public GatesListAND(string _Name, List<Gate> Gates)
            : base(_Name, Gates)
        {
            // Subscribes here rather than in a base constructor because Gates is only assigned
            // once GatesList's constructor has run.
            SubscribeToEvents();
        }

        public override void SubscribeToEvents()
        {
            if (!IsOpen())
            {                
                foreach (Gate subGate in Gates)
                {
                    subGate.OnGateOpened -= SubGateHasBeenOpened;
                    subGate.OnGateOpened += SubGateHasBeenOpened;
                }
            }
        }

        private void SubGateHasBeenOpened(Gate gate)
        {
            foreach (Gate subGate in Gates)
            {
                // Every child must be open at the moment any child opens; with children A and B, A
                // opening returns here, and B opening afterwards opens this gate.
                if (!subGate.IsOpen()) {
                    return;
                }
            }
            ForceOpen();
        }

        public override void UnsubscribeFromEvents()
        {
            foreach (Gate subGate in Gates)
            {
                subGate.OnGateOpened -= SubGateHasBeenOpened;
            }
        }        
    }

    public class GatesListOR : GatesList
    {
        public GatesListOR(string _Name, List<Gate> Gates)
            : base(_Name, Gates)
        {
            SubscribeToEvents();
        }

        public override void SubscribeToEvents()
        {
            if (!IsOpen())
            {
                foreach (Gate subGate in Gates)
                {
                    subGate.OnGateOpened -= SubGateHasBeenOpened;
                    subGate.OnGateOpened += SubGateHasBeenOpened;
                }
            }
        }

        private void SubGateHasBeenOpened(Gate gate)
        {
            // Any one child opening is enough; ForceOpen then detaches this handler from every
            // child.
            ForceOpen();
        }

        public override void UnsubscribeFromEvents()
        {
            foreach (Gate subGate in Gates)
            {
                subGate.OnGateOpened -= SubGateHasBeenOpened;
            }
        }
    }
}
