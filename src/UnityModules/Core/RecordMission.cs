/*
 * Mission for reaching a score threshold by record; unlike the other missions it attaches its
 * completion handler only when the parent level starts and detaches it when the level ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityModules.Core
{
    public class RecordMission : Mission
    {
        public RecordMission(string _Name, List<Reward> _Rewards, Score score, float threshold)
            : base(_Name, _Rewards)
        {
            Score = score;
            Threshold = threshold;
            Gate = new RecordGate(_Name, Score, Threshold);
        }

        public float Threshold { get; private set; }
        public Score Score { get; private set; }

        public override void ParentLevelIsStarted(Level level)
        {
            SubscribeToEvents();
        }

        public override void ParentLevelIsEnded(Level level)
        {
            // Mission's unsubscribe also detaches the gate itself from the score.
            UnsubscribeFromEvents();
        }
    }
}
