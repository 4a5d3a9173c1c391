// Stand-in for the Unity engine's art assets and the components that show or play them:
// blank placeholders that keep the state the game sets and reads back, with no output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }
    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }
    public class Mesh : Object { }

    /// <summary>A sound: its length in seconds comes from its data file, 0 for a blank one.</summary>
    public class AudioClip : Object
    {
        [SerializeField] float seconds;
        public float length => seconds;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum LightType { Spot, Directional, Point }
    public class Light : Behaviour
    {
        public float intensity = 1, range = 10;
        public Color color = Color.white;
        public LightType type = LightType.Point;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Play(bool withChildren) => playing = true;
        public void Stop() => playing = false;
        public void Stop(bool withChildren) => playing = false;
        public void Clear() { }
    }

    public struct AnimatorStateInfo { }

    /// <summary>Keeps the parameters and triggers the game sets; state machines are not run.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetInteger(string name, int value) => parameters[name] = value;
    }

    /// <summary>A legacy animation: plays for its clip's length (0 for a blank one), from the start
    /// when its object turns active if it plays automatically.</summary>
    public class Animation : Behaviour
    {
        float endTime = -1;
        public float clipLength;
        public bool playAutomatically = true;
        public bool isPlaying => Time.time < endTime;
        public bool Play() { endTime = Time.time + clipLength; return true; }
        public bool Play(string animation) => Play();
        public void Stop() => endTime = -1;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public static void ForceUpdateCanvases() { }
    }
    public static class GUI { public static int depth; }
}
