/*
 * Reward that gives one randomly chosen child from those whose own schedule currently allows them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityModules.Core
{
    public class RandomReward : Reward
    {
        public List<Reward> Rewards;
        public RandomReward(string _Name, List<Reward> _Rewards)
            : base(_Name)
        {
            Rewards = _Rewards;
        }

        public override void Give()
        {
            if (!CanGive()) return;

            List<Reward> GivableRewards = new List<Reward>();

            foreach (Reward reward in Rewards)
            {
                if (reward.CanGive()) GivableRewards.Add(reward);
            }

            // When no child can be given, nothing is delivered and this reward's own count is left
            // unchanged.
            if (GivableRewards.Count == 0) return;

            System.Random rnd = new System.Random();
            // Next(n) returns 0 to n-1, so with three givable children index 0, 1 or 2 is equally
            // likely.
            int random = rnd.Next(GivableRewards.Count);

            Reward rewardToGive = GivableRewards[random];
            rewardToGive.Give();
            StoreAsGiven();
        }
    }
}
