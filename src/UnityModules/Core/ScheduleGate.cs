/*
 * Gate with no event source, opened only by an explicit Open or ForceOpen; Open is allowed when
 * the schedule accepts a count of 1 if already open, otherwise 0.
 */
using UnityEngine;

namespace UnityModules.Core
{
    public class ScheduleGate : Gate
    {
        public ScheduleGate(string _Name, Schedule schedule)
            : base(_Name)
        {
            Schedule = schedule;
            SubscribeToEvents();
        }

        public Schedule Schedule { get; private set; }

        public override void SubscribeToEvents() { }
        public override void UnsubscribeFromEvents() { }

        public override bool CanOpen()
        {
            return Schedule.Check(IsOpen() ? 1 : 0);
        }
    }
}
