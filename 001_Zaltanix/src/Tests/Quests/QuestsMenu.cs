/*
 * MVC pieces for the quests test scene. QuestsMenu walks every QuestGroup in the warehouse and
 * asks the pooled group controller for a view. Each group view in turn asks the pooled quest
 * controller for one view per quest. Group views keep the quest views they obtained, so Clean can
 * hand them back to the quest pool.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;
using UnityEngine;
using Zenject;

namespace Zaltanix.Tests.Quests
{
	public class QuestController : Zaltanix.Frameworks.MVC.PooledController<Quest, QuestView>
	{ }

	public class QuestsGroupController : Zaltanix.Frameworks.MVC.PooledController<QuestGroup, QuestsGroupView>
	{ }

	public class QuestsGroupView : Zaltanix.Frameworks.MVC.View<QuestGroup>
	{
		[SerializeField]
		private TMPro.TextMeshProUGUI _titleLabel;
		[SerializeField]
		private Transform _questsContainer;
		[Inject]
		private QuestController _questController;

		private System.Collections.Generic.List<QuestView> _questsViews;

		protected override void Show(QuestGroup model)
		{
			_titleLabel.text = model.Id;

			if (_questsViews == null)
			{
				_questsViews = new System.Collections.Generic.List<QuestView>();
			}

			foreach (var kvp in model.Quests)
			{
				if (kvp.Value == null)
				{
					continue;
				}

				var questView = _questController.Show(kvp.Value);
				// Pooled quest views are reparented under this group's container.
				questView.transform.SetParent(_questsContainer);
				_questsViews.Add(questView);
			}
		}

		public override void Clean()
		{
			for (int i = 0; i < _questsViews.Count; i++)
			{
				_questController.FreeView(_questsViews[i]);
			}

			// Cleared after freeing, so a reused group view starts its next Show with no stale
			// entries.
			_questsViews.Clear();
		}
	}

	public class QuestsMenu : MonoBehaviour
	{
		[SerializeField]
		private Transform _groupsContainer;

		[Inject]
		private QuestsGroupController _questsGroupController;
		[Inject]
		private IWarehouse<QuestGroup> _questsGroupWarehouse;

		public void Show()
		{
			foreach (var group in _questsGroupWarehouse)
			{
				var groupView = _questsGroupController.Show(group);
				groupView.transform.SetParent(_groupsContainer);
			}
		}
	}
}
