/*
 * Scores with an in-memory working value and a stored best record. ScoreTemplate holds the type
 * and starting value and produces named scores, and each Score registers by name with
 * LevelUpManager. Set and Increase change only the working value and raise update events; Save
 * compares it with the record and, only when it is better, stores it, raises new-record events and
 * resets the working value. Container.SetCompleted calls Save for each of its scores.
 */
using UnityEngine;
using UnityModules.DB;

namespace UnityModules.Core
{
    public class ScoreTemplate
    {
        public ScoreTemplate(ScoreType _Type, float _InitialValue)
        {
            InitialValue = _InitialValue;
            Type = _Type;
        }

        public ScoreType Type { get; private set; }
        public float InitialValue { get; private set; }

        public Score Clone(string Name)
        {
            Score score;
            var existing = LevelUpManager.GetScore(Name);
            if (existing != null)
            {
                // The existing score keeps its own template; only its working value is reset
                // below.
                Debug.LogWarning("Tried to clone an existing score `"+ Name + "`, it is better to have identical scores names");
                score = existing;
            }
            else
            {
                score = new Score(this, Name);
            }
            // Goes through Set, so cloning also raises the temp-update events.
            score.Set(InitialValue);
            return score;
        }
    }

    public class Score
    {
        private string Name;

        // Events Handling
        public LevelUpEvents.ScoreChange OnScoreNewRecord;
        public LevelUpEvents.ScoreChange OnScoreTempUpdate;

        private float Temp;
        private FloatStorageItem StorageItem;

        public Score(ScoreTemplate _Template, string _Name)
        {
            Name = _Name;
            Template = _Template;
            StorageItem = new FloatStorageItem("score." + _Name);
            LevelUpManager.AddScore(this);
        }

        public ScoreTemplate Template { get; private set; }

        public float Record
        {
            get
            {
                return StorageItem.Get();
            }
        }

        public string GetName()
        {
            return Name;
        }

        public void Increase()
        {
            Set(Temp + 1);
        }

        public void Increase(float val)
        {
            Set(Temp + val);
        }

        public void Set(float val)
        {
            Temp = val;
            // The global event fires before the instance one.
            LevelUpEvents.TriggerOnScoreTempUpdate(this, val);
            if (OnScoreTempUpdate != null) OnScoreTempUpdate(this, Temp);
        }

        public float GetBestRecord()
        {
            return Record;
        }

        public float GetTemp()
        {
            return Temp;
        }

        public void Save()
        {
            // A value that is not a new record stays as the working value and is not reset.
            if (IsTempNewRecord())
            {
                StorageItem.Set(Temp);
                LevelUpEvents.TriggerOnScoreNewRecord(this, Temp);
                if (OnScoreNewRecord != null) OnScoreNewRecord(this, Temp);
                StorageItem.Save();
                // Reset runs after the events, so handlers can still read the record value through
                // GetTemp.
                Reset();
            }
        }

        public bool IsTempNewRecord()
        {
            // More is better
            if (Template.Type == ScoreType.MoreIsBetter)
            {
                // Strictly greater, so a value equal to the record is not a new record.
                return (Temp > Record);
            }

            // Less is better
            else
            {
                // Any type other than MoreIsBetter is treated as lower is better; equal values are
                // never a new record. The first saved value is a record, as nothing is stored yet.
                return (!StorageItem.IsPreviouslyStored() || Temp < Record);
            }
        }

        public void Reset()
        {
            Temp = Template.InitialValue;
        }

        public override string ToString()
        {
            return GetName();
        }
    }
}
