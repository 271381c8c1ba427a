// Stand-in for the Unity engine: the UI, event and scene-loading members that the scripts in src/
// and the example host call.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke() => listeners.ToList().ForEach(call => call());
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Ends the current scene and builds scene sceneBuildIndex at the start of the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Host.pending = sceneBuildIndex;
    }
}
