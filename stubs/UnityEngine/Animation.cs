// Stand-in for the Unity engine (UnityEngine): Animator, Animation and ParticleSystem, keeping state only.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        string state;

        public void Play(string stateName) => state = stateName;
    }

    public sealed class Animation : Behaviour
    {
        bool playing;

        public bool Play() => playing = true;
    }

    // isPlaying holds from Play until Stop.
    public sealed class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Clear() { }
    }
}

// Imported by stepTiemo, which uses nothing from it; the internal class carries the namespace to other assemblies.
namespace UnityEngine.Animations { internal static class Namespace { } }
