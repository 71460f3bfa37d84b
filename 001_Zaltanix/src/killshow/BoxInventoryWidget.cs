using System;
using UnityEngine;
using Zenject;
using zaltanix.coreserver.controllers;
using zaltanix.corebase;

namespace zaltanix.killshow
{
	/// <summary>
	/// Displays the different boxes the player currently owns, sets them up and handles their behaviours.
	/// </summary>
	public class BoxInventoryWidget : MonoBehaviour
	{
		#region Inspector variables
		/// <summary>
		/// Slot widgets in display order; widget i shows player chest slot i + 1, since slot keys
		/// start at 1.
		/// </summary>
		public BoxWidget[] boxWidgets;
		#endregion


		#region Properties
		/// <summary>
		/// Index of the slot whose timer is still running, or -1 when none is; while it is set,
		/// every other slot is locked.
		/// </summary>
		public int currentOpeningBoxIndex { get; private set; }
		#endregion


		#region Private variables
		[Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;		    
		[Inject] private ServerTimeController _serverTime;
		#endregion


		#region Public functions
		/// <summary>
		/// Shows every box and sets it up.
		/// </summary>
		public void Show()
		{
			gameObject.SetActive(true);

			// Reset before the scan, so with no timed box all slots stay unlocked.
			currentOpeningBoxIndex = -1;
			DateTime currentServerTime = _serverTime.GetServerTime();

			// Enable each box and set them up with its model, if it's null display them as an empty slot.
			int boxWidgetCount = boxWidgets.Length;
			for (int i = 0; i < boxWidgetCount; i++)
			{
				// A missing chest leaves the model null, and the widget then shows an empty slot.
				ChestDynamicModel chestBox = _gameDynamicModel.GetPlayerChest((i + 1).ToString());
				ChestModel chestModel = null;
				if (chestBox != null)
				{
					chestModel = _gameDynamicModel.chestWarehouse.Find(chestBox.id);
				}

				BoxWidget boxWidget = boxWidgets[i];

				// If a chest is currently being opened store it as a reference in order to know which box to lock.
				if (chestModel != null && chestModel.data.isOpening && currentServerTime < chestModel.data.finishOpenTime)
				{
					currentOpeningBoxIndex = i;
				}
								
				boxWidget.SetSuccessCallback(OnBoxSuccess);
				// Set before the lock pass below, because Show reads both the model and the lock
				// flag.
				boxWidget.SetChestModel(chestModel, i + 1);
			}

			// Update which boxes should be locked and show/hide the needed widgets.
			for (int i = 0; i < boxWidgets.Length; i++)
			{
				BoxWidget boxWidget = boxWidgets[i];
								
				if (i == currentOpeningBoxIndex || currentOpeningBoxIndex < 0)
				{
					boxWidget.SetIsLocked(false);
				}
				else
				{
					boxWidget.SetIsLocked(true);
				}
				
				boxWidget.Show();
			}
		}

		/// <summary>
		/// Hides the box inventory widget.
		/// </summary>
		public void Hide()
		{
			gameObject.SetActive(false);
		}
		#endregion

		#region Private callbacks
		/// <summary>
		/// Updates which boxes should be locked after a box has been unlocked or upgraded.
		/// </summary>
		/// <param name="boxWidget">The box that has been upgraded.</param>
		/// <param name="wasOpened">Whether the box was upgraded (false) or cleared (true).</param>
		private void OnBoxSuccess(BoxWidget boxWidget, bool wasOpened)
		{
			int boxWidgetIndex = GetBoxWidgetIndex(boxWidget);
			
			ChestDynamicModel chestBox = _gameDynamicModel.GetPlayerChest((boxWidgetIndex + 1).ToString());
			DateTime currentServerTime = _serverTime.GetServerTime();

			// An upgrade that starts a timer makes this slot the one that locks the rest.
			if (!wasOpened && currentServerTime < boxWidget.model.data.finishOpenTime)
			{
				currentOpeningBoxIndex = boxWidgetIndex;
			}
			else if (wasOpened)
			{
				if (currentOpeningBoxIndex == boxWidgetIndex)
				{
					currentOpeningBoxIndex = -1;
				}
				boxWidget.SetChestModel(null, -1);
			}
						
			for (int i = 0; i < boxWidgets.Length; i++)
			{
				BoxWidget boxWidgetAux = boxWidgets[i];

				if (i == currentOpeningBoxIndex || currentOpeningBoxIndex < 0)
				{
					boxWidgetAux.SetIsLocked(false);
				}
				else
				{
					boxWidgetAux.SetIsLocked(true);
				}
				
				boxWidgetAux.Refresh();
			}
		}

		/// <summary>
		/// Gets the index for the provided box widget.
		/// </summary>
		/// <param name="boxWidget">The box to check.</param>
		/// <returns>The index of this box in the inventory.</returns>
		private int GetBoxWidgetIndex(BoxWidget boxWidget)
		{
			int boxWidgetCount = boxWidgets.Length;
			for (int i = 0; i < boxWidgetCount; i++)
			{
				BoxWidget boxWidgetAux = boxWidgets[i];
				if (boxWidgetAux == boxWidget)
				{
					return i;
				}
			}
			
			// Returned when the widget is not in this inventory; callers then look up slot key
			// "0".
			return -1;
		}
		#endregion
	}
}
