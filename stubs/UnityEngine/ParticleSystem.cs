// Stand-in for the Unity engine (UnityEngine): ParticleSystem. It holds its start colour, its
// duration and whether it is playing; no particle is simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;

        /// <summary>One cycle in seconds (Unity's default for a new system).</summary>
        public float duration { get; set; } = 5f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
