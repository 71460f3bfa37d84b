using UnityEngine;
using zaltanix;
using Zaltanix.Kernel;
using Zenject;

public class TaskDemandToken : zaltanix.taskmanager.Task {

	[Inject] IMessageBusGlobalSubscriber _messageBus;
	
	protected override void DoStart () {
		// The push token is requested by an event on the global message bus rather than by a
		// direct call; the boot does not wait for the token.
		_messageBus.Notify(new zaltanix.game.remotepush.EventRequestToken());
		Complete ();
	}

}
