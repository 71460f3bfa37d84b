// Stand-in for PlayMaker (HutongGames.PlayMaker): the base of the actions a state runs. OnEnter
// runs when the state is entered, OnUpdate each frame until the action calls Finish, OnExit when
// the state is left. Reset sets the defaults the editor gives a newly added action; nothing calls
// it at run time.
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }

        public FsmState State { get; internal set; }

        public bool Finished { get; internal set; }

        /// <summary>OnEnter was called in the state's current run, so OnExit will be.</summary>
        internal bool Entered { get; set; }

        /// <summary>The GameObject of the PlayMakerFSM that runs the action.</summary>
        public GameObject Owner
        {
            get { return Fsm == null ? null : Fsm.GameObject; }
        }

        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        /// <summary>Stops OnUpdate; when every action of the state has finished, the state sends FINISHED.</summary>
        public void Finish()
        {
            Finished = true;
        }

        /// <summary>Runs on the PlayMakerFSM that owns the action.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Fsm.Owner.StartCoroutine(routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Fsm.Owner.StopCoroutine(routine);
        }
    }
}
