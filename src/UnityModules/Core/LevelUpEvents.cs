/*
 * Static event hub that mirrors per-object events for scores, gates, levels and containers. Each
 * Trigger method checks for null first, so raising with no subscribers does nothing; handlers run
 * synchronously on the caller's thread, in the order they were added.
 */
using UnityEngine;

namespace UnityModules.Core
{
    public class LevelUpEvents
    {
        /* Container and World */
        public delegate void ContainerComplete(Container container, bool isCompleted);
        /// <summary>
        /// Static delegates keep their subscribers reachable for the life of the application, so an
        /// object subscribed here stays alive until it unsubscribes.
        /// </summary>
        public static ScoreChange OnScoreNewRecord;

        /* Score */
        public delegate void ScoreChange(Score score, float ScoreValue);
        public static ScoreChange OnScoreTempUpdated;

        /* Gate */
        public delegate void GateOpen(Gate gate);
        /// <summary>
        /// Raised by Gate.ForceOpen before the gate's own OnGateOpened handlers.
        /// </summary>
        public static GateOpen OnGateOpened;

        /* Level */
        public delegate void LevelStart(Level level);
        public static LevelStart OnLevelStarted;

        /* Level */
        public delegate void LevelEnd(Level level, bool isCompleted);
        public static LevelEnd OnLevelEnded;


        /* Container */
        public static ContainerComplete OnContainerCompleted;

        public static void TriggerOnScoreNewRecord(Score score, float ScoreValue)
        {
            if (OnScoreNewRecord != null) OnScoreNewRecord(score, ScoreValue);
        }

        public static void TriggerOnScoreTempUpdate(Score score, float ScoreValue)
        {
            if (OnScoreTempUpdated != null) OnScoreTempUpdated(score, ScoreValue);
        }

        public static void TriggerOnGateOpened(Gate gate)
        {
            if (OnGateOpened != null) OnGateOpened(gate);
        }

        public static void TriggerOnLevelStarted(Level level)
        {
            if (OnLevelStarted != null) OnLevelStarted(level);
        }

        public static void TriggerOnLevelEnded(Level level, bool isCompleted)
        {
            if (OnLevelEnded != null) OnLevelEnded(level, isCompleted);
        }

        public static void TriggerOnContainerCompleted(Container container, bool isCompleted)
        {
            if (OnContainerCompleted != null) OnContainerCompleted(container, isCompleted);
        }
    }
}
