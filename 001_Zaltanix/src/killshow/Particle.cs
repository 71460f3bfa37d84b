using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// An effect object: the particle system that shows it.
    /// </summary>
    public class Particle : MonoBehaviour
    {
        public ParticleSystem effect;
    }
}
