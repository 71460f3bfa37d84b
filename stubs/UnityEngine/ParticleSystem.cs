// Stand-in for the Unity engine (UnityEngine): ParticleSystem. It holds its start colour; no
// particle is simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
    }
}
