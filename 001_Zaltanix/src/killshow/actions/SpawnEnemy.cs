/*
 * Asks the ingame controller to spawn quantityBots drones of typeSpawn, passing hitPoints, and
 * keeps the state running until the controller invokes FinishCallback.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace zaltanix.killshow.actions {
	[ActionCategory( "Tutorial" )]
	[Tooltip( "Limita el input al establecido en la accion" )]
	public class SpawnEnemy : FsmStateAction {

		public FsmBool forcedSpawn;
		public FsmFloat hitPoints;
		public FsmInt quantityBots;
		public TYPE_SPAWN_DRONES typeSpawn;

		public override void Reset() { }

		public override void OnEnter() {

			KillshowTutorialController tutoController = this.Owner.GetComponent<KillshowTutorialController>();

			tutoController.ingameController.SpawnEnemy(hitPoints.Value, quantityBots.Value, typeSpawn, FinishCallback);
		}

		/// <summary>
		/// This is the only place Finish is called, so the state stays active until the controller
		/// calls back.
		/// </summary>
		private void FinishCallback() {

            Finish();
        }
	}
}
