using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityModules.Core
{
    /// <summary>
    /// Picks uniformly among the child rewards that can still be given and records itself as given
    /// only if one was given.
    /// </summary>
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

            List<Reward> Rewards2 = new List<Reward>();

            foreach (Reward reward in Rewards)
            {
                if (reward.CanGive()) Rewards2.Add(reward);
            }

            if (Rewards2.Count == 0) return;

            // A new Random each call; calls close together may get the same seed.
            System.Random rnd = new System.Random();
            int random = rnd.Next(Rewards2.Count);

            Reward rewardToGive = Rewards2[random];
            rewardToGive.Give();
            StoreAsGiven();
        }
    }
}
