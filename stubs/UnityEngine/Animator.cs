// Stand-in for the Unity engine (UnityEngine): Animator, which would play an object's animation
// state machine. Nothing animates; the parameters and the speed are held, and a trigger stays set
// until ResetTrigger.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        private T Get<T>(string name)
        {
            return m_Parameters.TryGetValue(name, out object value) && value is T found ? found : default(T);
        }

        public void SetTrigger(string name)
        {
            m_Parameters[name] = true;
        }

        public void ResetTrigger(string name)
        {
            m_Parameters[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            m_Parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return Get<bool>(name);
        }

        public void SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public void SetInteger(string name, int value)
        {
            m_Parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            return Get<int>(name);
        }

        public void Play(string stateName)
        {
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
        }

        public void Update(float deltaTime)
        {
        }
    }
}
