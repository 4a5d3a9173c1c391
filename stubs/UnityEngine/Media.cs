// Stand-in for the Unity engine's audio, video and render-pipeline parts: they keep the state the
// game sets (clip, volume, mixer values, playing for the clip's length) and make no sound or image.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float playingUntil = -1;
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying => AudioListener.pause ? playingUntil >= 0 : Time.unscaledTime < playingUntil;
        public void Play() => Start(clip);
        public void PlayOneShot(AudioClip c) => Start(c);
        public void PlayOneShot(AudioClip c, float volumeScale) => Start(c);
        public void Stop() => playingUntil = -1;
        /// <summary>
        /// Does nothing here, unlike Unity, which pauses playback; isPlaying keeps following the
        /// clock.
        /// </summary>
        public void Pause() { }
        void Start(AudioClip c)
        {
            if (c == null) return;
            playingUntil = Time.unscaledTime + (loop ? float.PositiveInfinity : c.length);
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Always returns true here, unlike Unity, which returns false when no exposed parameter
        /// has that name.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        [SerializeField] double seconds;
        public double length => seconds;
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public float targetCameraAlpha = 1;
        public double length => clip == null ? 0 : clip.length;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : ScriptableObject { }
}

namespace UnityEngine.Rendering.Universal
{
    public enum AntialiasingMode { None, FastApproximateAntialiasing, SubpixelMorphologicalAntiAliasing, TemporalAntiAliasing }

    public class UniversalAdditionalCameraData : Behaviour
    {
        public AntialiasingMode antialiasing;
    }

    public class UniversalRenderPipelineAsset : RenderPipelineAsset { }
}
