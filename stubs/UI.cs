// Stand-in for the Unity engine's UI (UnityEngine.UI) and scene loading (UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;

        /// <summary>How full the image is drawn, kept within 0..1.</summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Math.Clamp(value, 0f, 1f);
        }
    }

    public class Dropdown : MonoBehaviour
    {
        /// <summary>The index of the option picked.</summary>
        public int value;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        /// <summary>The host's part: what builds the scene of this build index.</summary>
        public static void Register(int sceneBuildIndex, Action build) => scenes[sceneBuildIndex] = build;

        /// <summary>Removes every object that DontDestroyOnLoad didn't keep, then builds the scene.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var go in Engine.objects.ToArray())
                if (go.transform.parent == null && !go.keptOnLoad)
                    Engine.Kill(go);
            scenes[sceneBuildIndex]();
        }
    }
}
