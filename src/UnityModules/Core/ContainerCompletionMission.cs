/*
 * Mission completed when a given container reports successful completion; it builds a
 * ContainerCompletionGate with the mission's own name, so the stored keys are "gate." and
 * "mission." plus that name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityModules.Core
{
    public class ContainerCompletionMission : Mission
    {
        public ContainerCompletionMission(string _Name, List<Reward> _Rewards, Container container)
            : base(_Name, _Rewards)
        {
            Container = container;
            Gate = new ContainerCompletionGate(_Name, Container);
            SubscribeToEvents();
        }

        public Container Container { get; private set; }
    }
}
