// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of the game's scripts. The
// player loop (UnityEngine.StandIn.PlayerLoop) calls their Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable and OnDestroy by name and runs their coroutines.
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnabledSent;
        internal bool m_Started;

        internal override void EnabledChanged()
        {
            if (m_Awoken && !(m_GameObject is null) && m_GameObject.activeInHierarchy)
            {
                if (enabled)
                {
                    Scripts.Activate(this);
                }
                else
                {
                    Scripts.SendDisable(this);
                }
            }
        }

        /// <summary>Runs routine up to its first yield now, then from the player loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (m_Destroyed || m_GameObject is null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            PlayerLoop.StopCoroutines(this);
        }
    }
}
