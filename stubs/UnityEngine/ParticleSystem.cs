// Stand-in for the Unity engine (UnityEngine): ParticleSystem, which would emit particles. No
// particle is simulated: it holds its settings; Play and Stop do nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public float remainingLifetime { get; set; }
        }

        [SerializeField]
        private float m_Duration = 5f;
        [SerializeField]
        private float m_StartLifetime = 5f;
        [SerializeField]
        private Color m_StartColor = Color.white;
        [SerializeField]
        private int m_MaxParticles = 1000;
        [SerializeField]
        private bool m_EnableEmission = true;

        public float duration
        {
            get { return m_Duration; }
        }

        public float startLifetime
        {
            get { return m_StartLifetime; }
            set { m_StartLifetime = value; }
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public int maxParticles
        {
            get { return m_MaxParticles; }
            set { m_MaxParticles = value; }
        }

        public bool enableEmission
        {
            get { return m_EnableEmission; }
            set { m_EnableEmission = value; }
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Clear()
        {
        }

        /// <summary>Copies the live particles into the array; there are none here.</summary>
        public int GetParticles(Particle[] particles)
        {
            return 0;
        }

        public void SetParticles(Particle[] particles, int size)
        {
        }
    }
}
