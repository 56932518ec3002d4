using UnityEngine.SceneManagement;

namespace UnityModules.Services
{
    /// <summary>
    /// Base of every request. Scene is the scene active when the request was made; API drops the
    /// result of a SceneBased request once another scene is active.
    /// </summary>
    public class request
    {
        public bool SceneBased;
        public string Scene;

        public request()
        {
            Scene = SceneManager.GetActiveScene().name;
        }
    }
}
