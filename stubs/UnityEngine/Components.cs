// Stand-in for UnityEngine's rendering, GUI, sound and animation components (Unity is not on this
// machine). Nothing is drawn or heard: each keeps the state the game sets and reads (colours,
// textures, texts, what is playing), cameras project points, GUI elements hit-test the screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 center => new Vector2(x + width / 2, y + height / 2);
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
    }

    public class Texture : Object { }
    /// <summary>
    /// Unity's Texture2D has no constructor taking a name (its constructors take a width and
    /// height); here the argument only sets name, and the texture holds no pixels.
    /// </summary>
    public class Texture2D : Texture { public Texture2D(string name = "") { this.name = name; } }
    public class AudioClip : Object { public float length = 1; }
    public class Font : Object { }
    public class GUIStyle { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Texture mainTexture;
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.white;
        public void SetColor(string property, Color value) => colors[property] = value;
        public Vector2 GetTextureOffset(string property) => offsets.TryGetValue(property, out Vector2 v) ? v : new Vector2(0, 0);
        public void SetTextureOffset(string property, Vector2 value) => offsets[property] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool ownMaterial;
        /// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
        internal override Component CloneComponent() { var r = (Renderer)base.CloneComponent(); r.ownMaterial = false; return r; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time = 1; }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The enabled camera tagged MainCamera in the active scene, or null.</summary>
        public static Camera main =>
            Host.sceneComponents.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.live && c.CompareTag("MainCamera"));

        float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float depth = v.z == 0 ? 1e-6f : v.z;
            return new Vector3(0.5f + v.x / (depth * h * aspect) * 0.5f, 0.5f + v.y / (depth * h) * 0.5f, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((v.x - 0.5f) * 2 * v.z * h * aspect, (v.y - 0.5f) * 2 * v.z * h, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
    }

    /// <summary>GUI elements sit in viewport space: transform position x,y is the centre and the scale
    /// x,y the size, as fractions of the screen.</summary>
    public class GUIElement : Behaviour
    {
        internal Rect ScreenRect()
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            float w = Mathf.Abs(s.x) * Screen.width, h = Mathf.Abs(s.y) * Screen.height;
            return new Rect(p.x * Screen.width - w / 2, p.y * Screen.height - h / 2, w, h);
        }
        public bool HitTest(Vector3 screenPosition) => ScreenRect().Contains(screenPosition);
    }
    public class GUITexture : GUIElement
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture;
    }
    public class GUIText : GUIElement
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }
    public class TextMesh : Component { public string text = string.Empty; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time, pitch = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; time = 0; }
        /// <summary>
        /// PlayOneShot ignores its clip here and changes nothing, whereas Unity plays the clip
        /// through this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AnimationClip : Object { public float length = 1; }

    public class AnimationState
    {
        public string name;
        public float normalizedTime, speed = 1, length = 1;
        internal bool enabled;
        public static implicit operator bool(AnimationState s) => s != null;
    }

    /// <summary>Named states; the playing one moves its normalizedTime on by speed/length each second.</summary>
    public class Animation : Behaviour, IFrameUpdate
    {
        List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;

        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public void AddClip(AnimationClip c, string name)
        {
            states.Add(new AnimationState { name = name, length = c.length });
            if (clip == null) clip = c;
        }
        public bool isPlaying => states.Any(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled == true;
        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in states) o.enabled = false;
            s.enabled = true;
            return true;
        }
        /// <summary>
        /// fadeLength is ignored and the switch is instant, whereas Unity blends into the new state
        /// over fadeLength seconds.
        /// </summary>
        public void CrossFade(string name, float fadeLength = 0.3f) => Play(name);
        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.normalizedTime = 0; } }
        public void Rewind(string name) { if (this[name] != null) this[name].normalizedTime = 0; }
        void IFrameUpdate.FrameUpdate(float deltaTime)
        {
            foreach (AnimationState s in states.Where(s => s.enabled)) s.normalizedTime += deltaTime * s.speed / s.length;
        }
        internal override Component CloneComponent()
        {
            var a = (Animation)base.CloneComponent();
            a.states = states.Select(s => new AnimationState { name = s.name, length = s.length, speed = s.speed, normalizedTime = s.normalizedTime, enabled = s.enabled }).ToList();
            return a;
        }
    }

    public sealed class LightmapData { public Texture2D lightmapFar; }
    public static class LightmapSettings { public static LightmapData[] lightmaps = new LightmapData[0]; }
    public static class RenderSettings
    {
        public static Material skybox;
        public static Color ambientLight;
    }

    public class WWW
    {
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
    }
}
