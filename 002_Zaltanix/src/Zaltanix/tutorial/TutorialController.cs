using System;
using HutongGames.PlayMaker;
using UnityEngine;
using zaltanix.corebase;
using zaltanix.input;
using zaltanix.tutorial.actions;
using Zenject;

namespace zaltanix.tutorial
{
    /// <summary>
    /// Runs the tutorial held by the PlayMakerFSM of its object, which the scene leaves disabled:
    /// the controller starts it unless the settings turn the tutorial off. Each state the machine
    /// enters is a step, numbered in the machine's order; the furthest step reached is the
    /// progress, kept in PlayerPrefs. A player with progress starts again at the first state
    /// holding a ResumableTutorialStep that says it should resume; with none, the tutorial is over.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        private const string PROGRESS_KEY = "TUTORIAL_PROGRESS";

        public FilteredInputModule inputModule;

        [Inject]
        private GameSettings _gameSettings;

        private PlayMakerFSM _fsm;

        public int GetProgress()
        {
            return PlayerPrefs.GetInt(PROGRESS_KEY, 0);
        }

        /// <summary>
        /// Stops the machine and lets every object take input again.
        /// </summary>
        public virtual void Disable()
        {
            _fsm.enabled = false;
            inputModule.clickableObject = string.Empty;
            inputModule.clickableWithoutCallbackObjects = new string[0];
            Debug.Log("[Tutorial] off at progress " + GetProgress());
        }

        private void Start()
        {
            _fsm = GetComponent<PlayMakerFSM>();
            if (_gameSettings.TUTORIAL_DISABLED)
            {
                Disable();
                return;
            }
            Fsm fsm = _fsm.Fsm;
            fsm.StateEntered += OnStateEntered;
            if (GetProgress() > 0)
            {
                FsmState resume = Array.Find(fsm.States, state => Array.Exists(state.Actions, action => action is ResumableTutorialStep step && step.ShouldResume()));
                if (resume == null)
                {
                    Disable();
                    return;
                }
                Debug.Log("[Tutorial] resumed at progress " + GetProgress());
                fsm.SetState(resume.Name);
            }
            _fsm.enabled = true;
        }

        private void OnStateEntered(FsmState state)
        {
            int step = Array.IndexOf(state.Fsm.States, state);
            Debug.Log("[Tutorial] step " + step + ": " + state.Name);
            if (step > GetProgress())
            {
                PlayerPrefs.SetInt(PROGRESS_KEY, step);
            }
        }
    }
}
