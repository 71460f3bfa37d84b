// Stand-in for PlayMaker (HutongGames.PlayMaker): a state of an Fsm: its actions, and the state
// each event leads to from it.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        private readonly Dictionary<string, string> m_Transitions = new Dictionary<string, string>();

        internal FsmState(Fsm fsm, string name, FsmStateAction[] actions)
        {
            Fsm = fsm;
            Name = name;
            Actions = actions;
        }

        public Fsm Fsm { get; private set; }

        public string Name { get; private set; }

        public FsmStateAction[] Actions { get; private set; }

        /// <summary>The name of the state the event leads to, or null.</summary>
        public string GetTransition(string eventName)
        {
            return m_Transitions.TryGetValue(eventName, out string target) ? target : null;
        }

        internal void SetTransition(string eventName, string toState)
        {
            m_Transitions[eventName] = toState;
        }
    }
}
