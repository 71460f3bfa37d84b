/*
 * Keeps the list of live HUD widgets that follow entities. CreateEntityHudWidget takes a widget
 * from WidgetPool by prefab name, wires it to the battle canvas, the game camera and its entity,
 * shows it and records it. UpdateSystem repositions every recorded widget on each call.
 * RemoveEntityHudWidget and Clear hide, clear and return widgets to the pool, then drop them from
 * the list.
 */
using Zenject;
using System.Collections.Generic;

namespace zaltanix.killshow
{
	public class EntityHudSystem
	{
		[Inject] GameController _gameController;
		List<EntityHudWidget> _hudWidgets = new List<EntityHudWidget>();

		public void UpdateSystem()
		{
			for (var i = 0; i < _hudWidgets.Count; i++)
			{
				var hudWidget = _hudWidgets[i];
				hudWidget.RefreshPosition();
			}
		}

		public void Clear()
		{
			for (var i = 0; i < _hudWidgets.Count; i++)
			{
				var hudWidget = _hudWidgets[i];
				FreeEntityHudWidget(hudWidget);
			}
			_hudWidgets.Clear();
		}

		private void FreeEntityHudWidget(EntityHudWidget entityHudWidget)
		{
			entityHudWidget.Hide();
			entityHudWidget.Clear();
			WidgetPool.instance.unloadObject(entityHudWidget.gameObject);
		}

		public EntityHudWidget CreateEntityHudWidget(string prefabName, EntityController entityController)
		{
			var go = WidgetPool.instance.getObject(prefabName);
			var entityHudWidget = go.GetComponent<EntityHudWidget>();
			entityHudWidget.SetCanvasRect(_gameController.battleCanvasRect);
			entityHudWidget.SetEntity(entityController);
			entityHudWidget.SetReferenceCamera(_gameController.gameCamera);
			entityHudWidget.Show();
			// Forces unit scale whatever scale the pooled object came back with.
			entityHudWidget.cachedTransform.localScale = UnityEngine.Vector3.one;
			
			_hudWidgets.Add(entityHudWidget);
			
			return entityHudWidget;
		}

		public void RemoveEntityHudWidget(EntityHudWidget entityHudWidget)
		{
			FreeEntityHudWidget(entityHudWidget);
			_hudWidgets.Remove(entityHudWidget);
		}
	}
}
