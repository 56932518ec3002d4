/*
 * Tracks one level's run through start, pause, resume and end, and keeps per-level counters and
 * completion times in a storage item keyed by the level's name. Start checks state and gate,
 * stamps the real-time clock and notifies missions; Pause and Resume accumulate paused time; End
 * records counts, computes play time net of pauses, saves, raises the ended event, marks the
 * container and notifies missions. The getters read the stored values back.
 */
using UnityEngine;
using UnityModules.DB;

namespace UnityModules.Core
{
    public class Level : Container
    {

        public enum LevelStatus
        {
            Idle,
            Running,
            Paused,
            Ended,
            Completed
        }
        /// <summary>
        /// Idle is the first member, so a new level starts Idle.
        /// </summary>
        public LevelStatus Status { get; private set; }
        private DictionaryStorageItem StorageItem;

        /// <summary>
        /// Real-time clock reading at Start; End subtracts it from the current time to get the run
        /// length.
        /// </summary>
        private float StartingStartTime;
        private float StartingPauseTime;
        /// <summary>
        /// Sum of paused spans in the current run; Resume and End add to it and End zeroes it last.
        /// </summary>
        private float TotalPauseTime;

        public Level(string _Name) : this(_Name, null) { }

        public Level(string _Name, Gate _Gate) : base(_Name, _Gate)
        {
            // Storage key is "level." plus the name, so levels with the same name share counters
            // and times.
            StorageItem = new DictionaryStorageItem("level." + _Name);
        }

        public bool CanStart()
        {
            // Only a run in progress is refused; Idle, Ended and Completed levels can start again.
            if (Status == LevelStatus.Running || Status == LevelStatus.Paused)
                return false;
            if (Gate != null)
                return Gate.IsOpen();
            return true;
        }

        public void Start()
        {
            if (!CanStart())
                return;
            Status = LevelStatus.Running;
            // Counts every start, while "played" is only counted when a run reaches End, so the
            // two can differ.
            StorageItem.SetInt("started", StorageItem.GetInt("started") + 1);
            LevelUpEvents.TriggerOnLevelStarted(this);
            StartingStartTime = Time.realtimeSinceStartup;
            if (Missions != null)
            {
                // say to our missions that we have started
                foreach (Mission mission in Missions)
                {
                    mission.ParentLevelIsStarted(this);
                }
            }
        }
        public void Pause()
        {
            if (Status != LevelStatus.Running)
                return;
            StartingPauseTime = Time.realtimeSinceStartup;
            Status = LevelStatus.Paused;
        }
        public void Resume()
        {
            if (Status != LevelStatus.Paused)
                return;
            // Example: paused at 10 s and resumed at 13 s adds 3 s.
            TotalPauseTime += Time.realtimeSinceStartup - StartingPauseTime;
            Status = LevelStatus.Running;
        }
        public void Restart()
        {
            // End returns at once unless running or paused, so from Idle this only starts; from a
            // run it first records an uncompleted play.
            End(false);
            Start();
        }
        public void End(bool isCompleted)
        {
            if (Status == LevelStatus.Idle || Status == LevelStatus.Ended || Status == LevelStatus.Completed)
                return;
            // A run ended while paused leaves out its current pause as well.
            if (Status == LevelStatus.Paused)
                TotalPauseTime += Time.realtimeSinceStartup - StartingPauseTime;
            StorageItem.SetInt("played", StorageItem.GetInt("played") + 1);
            if (isCompleted)
            {
                Status = LevelStatus.Completed;
                StorageItem.SetInt("completed", StorageItem.GetInt("completed") + 1);
                // Example: started at 100 s, completed at 160 s with 15 s paused gives 45 s.
                float _Played = (Time.realtimeSinceStartup - StartingStartTime) - TotalPauseTime;
                // use the shortest playing time
                float _FastestTime = StorageItem.GetFloat("time.fastest");
                // A stored zero means no completion yet, so the first completion always sets the
                // fastest time.
                if (_FastestTime == 0 || _Played <= _FastestTime)
                    StorageItem.SetFloat("time.fastest", _Played);
                // use the longest playing time
                float _SlowestTime = StorageItem.GetFloat("time.slowest");
                // The stored value reads as zero before any completion, so the first completion
                // also sets the slowest time.
                if (_Played >= _SlowestTime)
                    StorageItem.SetFloat("time.slowest", _Played);
                // use the last playing time
                StorageItem.SetFloat("time.last", _Played);
            }
            else
            {
                Status = LevelStatus.Ended;
            }
            // Values are saved before the ended event and mission notifications run.
            StorageItem.Save();
            LevelUpEvents.TriggerOnLevelEnded(this, isCompleted);
            // is the container completed ? if so set the necessary states
            SetCompleted(isCompleted);
            if (Missions != null)
            {
                // say to our missions that we have ended
                foreach (Mission mission in Missions)
                {
                    mission.ParentLevelIsEnded(this);
                }
            }
            ResetPauseTime();
        }
        public void End()
        {
            bool _IsCompleted = true;
            if (Missions != null)
            {
                foreach (Mission _Mission in Missions)
                {
                    // Only a primary mission that is not ready blocks completion; with no missions
                    // the run counts as completed.
                    if (!_Mission.IsReadyToComplete() && _Mission.IsPrimary)
                    {
                        Debug.Log(_Mission + " is primary and not completed");
                        _IsCompleted = false;
                    }
                }
            }
            End(_IsCompleted);
        }

        private void ResetPauseTime()
        {
            TotalPauseTime = 0f;
        }
        public int GetTimesPlayed()
        {
            return StorageItem.GetInt("played");
        }
        public int GetTimesStarted()
        {
            return StorageItem.GetInt("started");
        }
        public int GetTimesCompleted()
        {
            return StorageItem.GetInt("completed");
        }
        /// <summary>
        /// Returns wether a level has been successfully completed
        /// </summary>
        /// <returns></returns>
        public bool IsCompleted()
        {
            return GetTimesCompleted() > 0;
        }
        public int GetFastestCompletionTime()
        {
            // The cast drops the fraction, so 45.9 s returns 45.
            return (int)StorageItem.GetFloat("time.fastest");
        }
        public int GetSlowestCompletionTime()
        {
            return (int)StorageItem.GetFloat("time.slowest");
        }
        public int GetLastCompletionTime()
        {
            return (int)StorageItem.GetFloat("time.last");
        }
    }
}
