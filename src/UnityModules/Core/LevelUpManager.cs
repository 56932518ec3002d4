/*
 * Static name-keyed registries through which other code finds containers and scores; Container and
 * Score constructors add themselves, a repeated name replaces the earlier entry, and an unknown
 * name returns null instead of throwing.
 */
using System.Collections.Generic;

namespace UnityModules.Core
{
    public class LevelUpManager
    {
        // For get from other modules, e.g.UI
        private static Dictionary<string, Container> Containers = new Dictionary<string, Container>();
        private static Dictionary<string, Score> Scores = new Dictionary<string, Score>();

        public static void AddContainer(Container item)
        {
            // A null name throws here, since Dictionary rejects null keys.
            Containers[item.GetName()] = item;
        }

        public static Container GetContainer(string _Name)
        {
            if (Containers.ContainsKey(_Name)) return Containers[_Name];
            return null;
        }

        public static void AddScore(Score score)
        {
            Scores[score.GetName()] = score;
        }

        public static Score GetScore(string Name)
        {
            if (Scores.ContainsKey(Name))
            {
                return Scores[Name];
            }
            return null;
        }
    }
}
