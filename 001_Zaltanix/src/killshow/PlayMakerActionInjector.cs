/*
 * Stores the Zenject container through method injection. Inject then fills the injected members of
 * a PlayMaker action from that container.
 */
using HutongGames.PlayMaker;
using Zenject;
using UnityEngine;

namespace zaltanix.killshow {
    [RequireComponent (typeof (PlayMakerFSM))]
    public class PlayMakerActionInjector : MonoBehaviour {
        private DiContainer _container;
 
        [Inject]
        private void Initialize (DiContainer container) {
            _container = container;
        }
 
        /// <summary>
        /// Requires Initialize to have been injected first, since _container is null until then.
        /// </summary>
        public void Inject (FsmStateAction action) {
            _container.Inject (action);
        }
    }
}
