// Stand-in for the Unity engine (UnityEngine): ParticleSystem, which would emit particles. No
// particle is simulated: it holds its settings and whether it plays; Play and Stop reach the
// particle systems of the children too, as in Unity.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }

            public Vector3 velocity { get; set; }

            public float remainingLifetime { get; set; }

            public float startLifetime { get; set; }

            public Color32 startColor { get; set; }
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

        private bool m_Playing;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public bool isStopped
        {
            get { return !m_Playing; }
        }

        public int particleCount
        {
            get { return 0; }
        }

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
            Play(true);
        }

        public void Play(bool withChildren)
        {
            ForEach(withChildren, system => system.m_Playing = true);
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            ForEach(withChildren, system => system.m_Playing = false);
        }

        public void Clear()
        {
        }

        public void Clear(bool withChildren)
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

        private void ForEach(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren)
            {
                action(this);
                return;
            }
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                action(system);
            }
        }
    }
}
