/*
 * Gate that opens when a score sets a new record that reaches a threshold, respecting whether the
 * score's type prefers higher or lower values.
 */
using UnityEngine;

namespace UnityModules.Core
{
    public class RecordGate : Gate
    {
        public RecordGate(string _Name, Score score, float threshold)
            : base(_Name)
        {
            Score = score;
            Threshold = threshold;
            SubscribeToEvents();
        }

        public float Threshold { get; private set; }
        public Score Score { get; private set; }

        public override void SubscribeToEvents()
        {
            Score.OnScoreNewRecord -= OnScoreNewRecord;
            if (!IsOpen()) Score.OnScoreNewRecord += OnScoreNewRecord;
        }
        public override void UnsubscribeFromEvents()
        {
            Score.OnScoreNewRecord -= OnScoreNewRecord;
        }

        private bool IsValueEnoughToOpen(float value)
        {
            // more is better type and value is enough
            // OR
            // less is better type and value is enough
            if ((Score.Template.Type == ScoreType.MoreIsBetter && value >= Threshold)
                ||
                (Score.Template.Type == ScoreType.LowerIsBetter && value <= Threshold)
               )
            {
                return true;
            }
            return false;
        }

        private void OnScoreNewRecord(Score Score, float ScoreValue)
        {
            if (IsValueEnoughToOpen(ScoreValue))
            {
                ForceOpen();
            }
        }

        // used in missions
        public override bool IsReadyToOpen()
        {
            // Reads the working value of the current run, not the stored record, so it tells
            // whether that value meets the threshold right now.
            return IsValueEnoughToOpen(Score.GetTemp());
        }
    }
}
