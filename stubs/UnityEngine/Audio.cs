// Stand-in of the Unity engine: audio clips, sources and the listener
namespace UnityEngine
{
    /// <summary>
    /// Nothing is heard: isPlaying only times the clip's length in engine real time from Play,
    /// ignoring pitch and time.
    /// </summary>
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float pan { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public bool bypassEffects { get; set; }
        public bool loop { get; set; }
        public float time { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        [System.NonSerialized] double playedAt = -1;
        public bool isPlaying { get { return playedAt >= 0 && clip != null && (loop || Engine.realTime - playedAt < clip.length); } }
        public void Play() { playedAt = Engine.realTime; }
        public void Stop() { playedAt = -1; }
    }
}
