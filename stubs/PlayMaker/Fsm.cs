// Stand-in for PlayMaker (HutongGames.PlayMaker): Fsm, a state machine. The scenes that hold the
// game's machines are not available, so a host builds one in code (AddState, AddTransition,
// StartState). Entering a state calls each action's OnEnter in order; each Update (the owning
// PlayMakerFSM calls it once a frame) calls OnUpdate on the actions not yet finished; when all have
// finished the state sends FINISHED. An event with a transition from the active state moves to its
// target at once (after the current action's call returns, skipping the state's remaining
// actions): the old state's entered actions get OnExit, the new state's OnEnter. An event with no
// transition from the active state is ignored. StateEntered is raised as each state is entered,
// before its actions run.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        public const string FinishedEvent = "FINISHED";

        /// <summary>Transitions in one go past which the machine is taken to loop forever, and stopped.</summary>
        private const int MaxTransitions = 1000;

        private readonly List<FsmState> m_States = new List<FsmState>();
        private bool m_InActions;
        private bool m_Exiting;
        private FsmState m_Pending;

        public string Name { get; set; }

        /// <summary>The PlayMakerFSM that runs the machine.</summary>
        public MonoBehaviour Owner { get; internal set; }

        public GameObject GameObject
        {
            get { return Owner ? Owner.gameObject : null; }
        }

        /// <summary>The state entered by Start; the first state added if not set.</summary>
        public string StartState { get; set; }

        public bool Started { get; private set; }

        public FsmState ActiveState { get; private set; }

        /// <summary>The states in the order they were added.</summary>
        public FsmState[] States
        {
            get { return m_States.ToArray(); }
        }

        public event Action<FsmState> StateEntered;

        public string ActiveStateName
        {
            get { return ActiveState == null ? null : ActiveState.Name; }
        }

        /// <summary>
        /// A new state running the actions in order. Variable fields an action left null get a
        /// default variable, as the editor gives every field of an action.
        /// </summary>
        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            if (GetState(name) != null)
            {
                throw new ArgumentException("The FSM already has a state named " + name);
            }
            var state = new FsmState(this, name, actions);
            foreach (FsmStateAction action in actions)
            {
                action.Fsm = this;
                action.State = state;
                FillVariables(action);
            }
            m_States.Add(state);
            if (StartState == null)
            {
                StartState = name;
            }
            return state;
        }

        public void AddTransition(string fromState, string eventName, string toState)
        {
            FsmState from = GetState(fromState);
            if (from == null || GetState(toState) == null)
            {
                throw new ArgumentException("No state named " + (from == null ? fromState : toState));
            }
            from.SetTransition(eventName, toState);
        }

        public FsmState GetState(string name)
        {
            return m_States.Find(s => s.Name == name);
        }

        /// <summary>Enters the start state; does nothing before a state is added.</summary>
        public void Start()
        {
            FsmState start = StartState == null ? null : GetState(StartState);
            if (Started || start == null)
            {
                return;
            }
            Started = true;
            MoveTo(start);
        }

        public void Update()
        {
            if (ActiveState == null)
            {
                return;
            }
            FsmState next = RunActions(false);
            if (next != null)
            {
                MoveTo(next);
            }
        }

        public void Event(string eventName)
        {
            if (ActiveState == null || m_Exiting)
            {
                return;
            }
            string target = ActiveState.GetTransition(eventName);
            if (target != null)
            {
                Go(GetState(target));
            }
        }

        /// <summary>Leaves the active state for the named one, as a transition does.</summary>
        public void SetState(string stateName)
        {
            FsmState state = GetState(stateName);
            if (state == null)
            {
                throw new ArgumentException("No state named " + stateName);
            }
            Started = true;
            Go(state);
        }

        private void Go(FsmState state)
        {
            if (m_InActions)
            {
                // The first event sent while actions run decides where the state goes.
                m_Pending = m_Pending ?? state;
            }
            else
            {
                MoveTo(state);
            }
        }

        private void MoveTo(FsmState state)
        {
            for (int transitions = 0; state != null; transitions++)
            {
                if (transitions == MaxTransitions)
                {
                    Debug.LogError("FSM " + Name + ": more than " + MaxTransitions + " transitions in a row, stopped in state " + ActiveStateName);
                    return;
                }
                if (ActiveState != null)
                {
                    m_Exiting = true;
                    foreach (FsmStateAction action in ActiveState.Actions)
                    {
                        if (action.Entered)
                        {
                            Call(action, a => a.OnExit());
                        }
                    }
                    m_Exiting = false;
                }
                ActiveState = state;
                foreach (FsmStateAction action in state.Actions)
                {
                    action.Finished = false;
                    action.Entered = false;
                }
                StateEntered?.Invoke(state);
                state = RunActions(true);
            }
        }

        /// <summary>OnEnter on every action, or OnUpdate on the unfinished ones; returns the state to go to next, if any.</summary>
        private FsmState RunActions(bool entering)
        {
            FsmState current = ActiveState;
            m_InActions = true;
            m_Pending = null;
            try
            {
                foreach (FsmStateAction action in current.Actions)
                {
                    if (entering)
                    {
                        action.Entered = true;
                        Call(action, a => a.OnEnter());
                    }
                    else if (!action.Finished)
                    {
                        Call(action, a => a.OnUpdate());
                    }
                    if (m_Pending != null)
                    {
                        return m_Pending;
                    }
                }
            }
            finally
            {
                m_InActions = false;
            }
            if (Array.TrueForAll(current.Actions, a => a.Finished))
            {
                string finished = current.GetTransition(FinishedEvent);
                return finished == null ? null : GetState(finished);
            }
            return null;
        }

        private void Call(FsmStateAction action, Action<FsmStateAction> step)
        {
            try
            {
                step(action);
            }
            catch (Exception e)
            {
                Debug.LogException(e, Owner);
            }
        }

        private static void FillVariables(FsmStateAction action)
        {
            for (Type type = action.GetType(); type != typeof(FsmStateAction); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(NamedVariable).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(action) == null)
                    {
                        field.SetValue(action, Activator.CreateInstance(field.FieldType));
                    }
                }
            }
        }
    }
}
