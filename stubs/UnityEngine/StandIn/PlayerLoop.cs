// Stand-in for the Unity engine (UnityEngine): the player loop, which the host drives in place of
// Unity. Not Unity's API: the host calls RunFrame once per frame and Reset between scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class PlayerLoop
    {
        private struct PendingDestroy
        {
            public Object Target;
            public double Time;
        }

        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
        private static readonly List<Action> s_AtFrameEnd = new List<Action>();

        /// <summary>True while RunFrame runs.</summary>
        public static bool InFrame { get; private set; }

        /// <summary>Set by Application.Quit: the host should stop running frames.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// One frame: advances Time and runs the work other threads handed to the loop (finished
        /// web requests), then for the active and enabled scripts, in creation order: pending
        /// Start, one fixed step (FixedUpdate, then the physics step's trigger messages), Update,
        /// coroutines, LateUpdate, end-of-frame
        /// waits; then the destroys that are due and the scene loads asked for during the frame.
        /// </summary>
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            if (InFrame)
            {
                throw new InvalidOperationException("PlayerLoop.RunFrame called from inside a frame.");
            }
            InFrame = true;
            try
            {
                Time.Advance(deltaTime);
                MainThread.RunPending();
                foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
                {
                    if (!behaviour.m_Started && behaviour.isActiveAndEnabled)
                    {
                        Scripts.SendStart(behaviour);
                    }
                }
                SendToStarted("FixedUpdate");
                Physics.Simulate();
                SendToStarted("Update");
                ResumeCoroutines(false);
                SendToStarted("LateUpdate");
                ResumeCoroutines(true);
                ProcessDestroys();
                foreach (Action action in s_AtFrameEnd.ToArray())
                {
                    s_AtFrameEnd.Remove(action);
                    action();
                }
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_Coroutines.RemoveAll(c => c.m_Done);
            }
            finally
            {
                InFrame = false;
            }
        }

        /// <summary>Destroys every live object (scripts get OnDisable and OnDestroy) and starts time, scenes and resources over.</summary>
        public static void Reset()
        {
            foreach (Object o in LiveObjects())
            {
                if (o is GameObject go && go.m_Transform.parentRaw is null)
                {
                    DestroySafely(go);
                }
            }
            foreach (Object o in LiveObjects())
            {
                DestroySafely(o);
            }
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_AtFrameEnd.Clear();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Engine.ClearResources();
            QuitRequested = false;
        }

        /// <summary>Sends OnApplicationPause(paused) to the scripts of active objects, as Unity does when the app goes to the background and back.</summary>
        public static void ApplicationPause(bool paused)
        {
            SendToAwake("OnApplicationPause", paused);
        }

        internal static void Quit()
        {
            SendToAwake("OnApplicationQuit");
            QuitRequested = true;
        }

        private static Object[] LiveObjects()
        {
            lock (Object.Live)
            {
                return Object.Live.ToArray();
            }
        }

        private static void DestroySafely(Object o)
        {
            try
            {
                o.DestroyNow();
            }
            catch (Exception e)
            {
                Debug.LogException(e, o);
            }
        }

        private static void SendToStarted(string message)
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Started && behaviour.isActiveAndEnabled && Scripts.Find(behaviour.GetType(), message) != null)
                {
                    Scripts.Send(behaviour, message);
                }
            }
        }

        private static void SendToAwake(string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Awoken && !behaviour.m_Destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    Scripts.Send(behaviour, message, args);
                }
            }
        }

        #region Scripts and coroutines

        internal static void Register(MonoBehaviour behaviour)
        {
            s_Behaviours.Add(behaviour);
        }

        internal static void Add(Coroutine coroutine)
        {
            s_Coroutines.Add(coroutine);
        }

        internal static bool CanRun(Coroutine coroutine)
        {
            MonoBehaviour owner = coroutine.m_Owner;
            return !owner.m_Destroyed && owner.gameObject.activeInHierarchy;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (!coroutine.m_Done && ReferenceEquals(coroutine.m_Owner, owner))
                {
                    coroutine.Stop();
                }
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.m_Done)
                {
                    continue;
                }
                if (!CanRun(coroutine))
                {
                    coroutine.Stop();
                    continue;
                }
                bool ready;
                try
                {
                    ready = coroutine.IsReady(endOfFrame);
                }
                catch (Exception e)
                {
                    Debug.LogException(e, coroutine.m_Owner);
                    coroutine.Stop();
                    continue;
                }
                if (ready)
                {
                    coroutine.Step();
                }
            }
        }

        #endregion

        #region Destroy and frame-end work

        internal static void ScheduleDestroy(Object target, float delay)
        {
            s_Destroys.Add(new PendingDestroy { Target = target, Time = Time.s_Time + Math.Max(0f, delay) });
        }

        private static void ProcessDestroys()
        {
            // OnDestroy may destroy more: those go too, in this frame.
            for (int round = 0; round < 100; round++)
            {
                List<PendingDestroy> due = s_Destroys.FindAll(d => d.Time <= Time.s_Time);
                if (due.Count == 0)
                {
                    return;
                }
                s_Destroys.RemoveAll(d => d.Time <= Time.s_Time);
                foreach (PendingDestroy pending in due)
                {
                    DestroySafely(pending.Target);
                }
            }
        }

        /// <summary>Runs the action at the end of the current frame, or now between frames.</summary>
        internal static void AtFrameEnd(Action action)
        {
            if (InFrame)
            {
                s_AtFrameEnd.Add(action);
            }
            else
            {
                action();
            }
        }

        #endregion
    }
}
