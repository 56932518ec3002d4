/*
 * Models a named group of scores and missions, and a World variant whose completed state is
 * stored. Each Container registers itself by name with LevelUpManager when it is built, so a later
 * lookup returns the last container built under that name. Completion flows through SetCompleted:
 * on success it saves each attached score, then raises the global LevelUpEvents event and then the
 * container's own OnContainerCompleted, which completion gates listen to. World writes its stored
 * flag before those events fire and keeps a name-keyed map of child containers, setting each
 * child's ParentWorld as it is added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityModules.DB;

namespace UnityModules.Core
{
    public class Container
    {
        public string Name;
        public LevelUpEvents.ContainerComplete OnContainerCompleted;
        public Gate Gate;
        public List<Score> Scores = new List<Score>();
        public List<Mission> Missions = new List<Mission>();


        public Container(string _Name)
        {
            Name = _Name;
            // Registration runs before the two-argument constructor assigns Gate, and a null name
            // throws inside the registry's dictionary.
            LevelUpManager.AddContainer(this);
        }

        public Container(string _Name, Gate gate)
            : this(_Name)
        {
            Gate = gate;
        }

        public World ParentWorld { get; private set; }

        public string GetName()
        {
            return Name;
        }

        public void SetParentWorld(World parent)
        {
            ParentWorld = parent;
        }

        public void AddScore(Score score)
        {
            Scores.Add(score);
        }

        public void AddMission(Mission mission)
        {
            Missions.Add(mission);
        }

        public virtual void SetCompleted(bool isCompleted)
        {
            if (isCompleted)
            {
                // Score.Save keeps a value only when it beats the stored record, so completing
                // with a worse score leaves records unchanged.
                foreach (Score s in Scores)
                {
                    s.Save();
                }
            }
            LevelUpEvents.TriggerOnContainerCompleted(this, isCompleted);
            if (OnContainerCompleted != null)
            {
                OnContainerCompleted(this, isCompleted);
            }
        }

        public override string ToString()
        {
            return GetName();
        }
    }

    public class World : Container
    {
        // stored
        BoolStorageItem CompletedStorageItem;

        // in run
        private Dictionary<string, Container> SubContainers = new Dictionary<string, Container>();

        public World(string _Name)
            : base(_Name)
        {
            CompletedStorageItem = new BoolStorageItem("world." + _Name);
        }

        public void AddSubContainer(Container sub)
        {
            if (sub == this)
            {
                Debug.LogWarning("Incorrect Containers relation");
                return;
            }
            // Keyed by name, so adding a second child with an existing name replaces the first in
            // this map.
            SubContainers[sub.GetName()] = sub;
            sub.SetParentWorld(this);
        }

        public void RemoveAllSubContainers()
        {
            // Children dropped here keep their ParentWorld reference; only this world's map is
            // replaced.
            SubContainers = new Dictionary<string, Container>();            
        }

        public List<T> GetSubContainers<T>() where T : Container
        {
            var output = new List<T>();
            foreach (var kv in SubContainers)
            {
                // Entries of other types are skipped.
                if (kv.Value is T) output.Add(kv.Value as T);
            }
            return output;
        }

        public override void SetCompleted(bool isCompleted)
        {
            if (isCompleted)
            {
                CompletedStorageItem.Set(true);
            }
            else
            {
                CompletedStorageItem.Set(false);
            }
            // The flag is set and saved before base.SetCompleted raises any event, so handlers run
            // after the new state is recorded.
            CompletedStorageItem.Save();
            base.SetCompleted(isCompleted);
        }

        public bool IsCompleted()
        {
            return CompletedStorageItem.Get();
        }
    }

}
