// Stand-in for Unity's UI, event and scene packages (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.SceneManagement): only what the game's scripts call. Unity and
// UnityEngine.UI.Extensions are imported by the scripts but nothing in them is used.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        event Action calls;

        public void AddListener(Action _call)
        {
            calls += _call;
        }

        public void RemoveListener(Action _call)
        {
            calls -= _call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    // As in Unity, the value stays within 0 and maxValue.
    public class Slider : MonoBehaviour
    {
        float current;
        float max = 1f;

        public float value
        {
            get { return current; }
            set { current = Math.Clamp(value, 0f, max); }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                current = Math.Clamp(current, 0f, max);
            }
        }
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor;
        public Vector2 effectDistance;
    }
}

namespace UnityEngine.UI.Extensions
{
    class Unused
    {
    }
}

namespace Unity
{
    class Unused
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string _name)
        {
            Engine.RequestLoad(_name);
        }
    }
}
