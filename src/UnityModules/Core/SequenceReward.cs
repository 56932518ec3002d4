using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityModules.Core
{
    /// <summary>
    /// Gives the first child that is not yet given and can be given; once all are used, it gives
    /// the last child again. It can be given while one of its children can, whatever its own count.
    /// </summary>
    public class SequenceReward : Reward
    {
        public List<Reward> Rewards;
        public bool FinalRewardIsRepeatable;

        public SequenceReward(string _Name, List<Reward> _Rewards, bool _FinalRewardIsRepeatable)
            : base(_Name)
        {
            Rewards = _Rewards;
            FinalRewardIsRepeatable = _FinalRewardIsRepeatable;
        }

        public override bool CanGive()
        {
            foreach (Reward reward in Rewards)
            {
                if (reward.CanGive()) return true;
            }
            return false;
        }

        public override void Give()
        {
            if (!CanGive()) return;

            Reward last = null;
            bool found = false;
            foreach (Reward reward in Rewards)
            {
                if (!reward.IsGiven() && reward.CanGive())
                {
                    reward.Give();
                    found = true;
                    break;
                }
                last = reward;
            }

            // Repeating the last child happens whether or not FinalRewardIsRepeatable is set; that
            // child's own CanGive still applies.
            if (!found && last != null) last.Give();

            // Recorded as given even when there are no children.
            StoreAsGiven();
        }
    }
}
