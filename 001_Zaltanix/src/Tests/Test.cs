/*
 * Base MonoBehaviour for integration tests: on Start it injects itself from the scene's
 * SceneContext container, then runs SetupData, DoTest and CleanData in that order within the same
 * call.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.Tests
{
	public class Test : MonoBehaviour
	{
        
        private void Setup ()
        {
            DiContainer container = FindObjectOfType<SceneContext>().Container;
            container.Inject (this);
    
            SetupData ();
        }

		private void Clean ()
		{
			CleanData ();
		}

        protected virtual void Start ()
        {
            Setup ();

			DoTest ();

			Clean ();
        }

        protected virtual void SetupData ()
        {
        }

        protected virtual void DoTest ()
        {
        }

		protected virtual void CleanData ()
		{
		}
	}
}
