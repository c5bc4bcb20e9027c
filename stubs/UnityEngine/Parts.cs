// Stand-in for the Unity engine: parts that only hold state (sound, particles, animator, renderers,
// text mesh) and the orthographic camera with the screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float _volume = 1f;
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only raises the flag, and only Stop lowers it. In Unity, isPlaying turns false once
        /// a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class Material : Object { }
    public class Sprite : Object { }

    public class MeshRenderer : Component { public Material material { get; set; } }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class TextMesh : Component { public string text { get; set; } = ""; }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        // The camera tagged MainCamera.
        public static Camera main => EngineHost.objects.Where(g => g.tag == "MainCamera" && g.InScene && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // Orthographic: the screen spans 2 * orthographicSize in height, z is the distance along the view.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var t = transform;
            float h = orthographicSize, w = h * aspect;
            return t.position + t.right * ((p.x / Screen.width * 2 - 1) * w) + t.up * ((p.y / Screen.height * 2 - 1) * h) + t.forward * p.z;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here, while Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }
}
