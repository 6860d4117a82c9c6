// Stand-in for the game engine's built-in components and assets (UnityEngine, UnityEngine.UI):
// plain data holders, a camera that maps world to screen, audio that records what plays,
// and UI buttons whose clicks the host invokes. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Orthographic camera: world units map to pixels around the screen's centre.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        float PixelsPerUnit => Screen.height / (2f * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        internal Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3((s.x - Screen.width / 2f) / PixelsPerUnit + c.x, (s.y - Screen.height / 2f) / PixelsPerUnit + c.y, s.z + c.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            worldPoint.z = rect.position.z;
            return true;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component { }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public static class AudioListener
    {
        /// <summary>0 mutes everything.</summary>
        public static float volume = 1f;
    }

    /// <summary>Plays nothing: each clip played is recorded in Played with the volume it is heard at (0 when muted).</summary>
    public class AudioSource : Behaviour
    {
        public static readonly List<(string clip, float volume)> Played = new List<(string, float)>();

        public AudioClip clip;
        public bool loop;

        static void Record(AudioClip c, float volume) { if (c != null) Played.Add((c.name, volume * AudioListener.volume)); }

        public void Play() => Record(clip, 1f);
        public void Stop() { }
        public void PlayOneShot(AudioClip c, float volumeScale) => Record(c, volumeScale);
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) => Record(c, volume);
    }

    /// <summary>Java bridge: never reached off Android.</summary>
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className) => throw new PlatformNotSupportedException(className);
        public void CallStatic(string method, params object[] args) { }
        public T CallStatic<T>(string method, params object[] args) => default;
        public void Dispose() { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class GraphicRaycaster : Behaviour { }

    public class Button : Behaviour
    {
        public bool interactable = true;

        /// <summary>Listeners added at run time; a clone starts with none.</summary>
        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
        }
    }
}
