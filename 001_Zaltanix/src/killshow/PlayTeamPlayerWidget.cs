/*
 * Shows one party slot. With a PartyPlayerModel it displays the avatar and nick, plus the level
 * once the join is confirmed. Without a model it shows an add button instead. The owner sets
 * index, model and click callback before calling Show. Hide clears the callback and the model so a
 * reused slot starts empty.
 */
namespace zaltanix.killshow
{
	using Zaltanix.Core.Game.AssetsProviders;
	using Zaltanix.Core.Game.Utils;
	using Zaltanix.Core.Game.Utils.ExtensionMethods;
    using TMPro;
    using UnityEngine;
	using UnityEngine.UI;
	using Zenject;

	public class PlayTeamPlayerWidget : MonoBehaviour
	{
		public delegate void OnPlayTeamPlayerWidgetClick(PlayTeamPlayerWidget widget);

		/// <summary>
		/// Grey tint for the avatar of a player whose join is still pending.
		/// </summary>
		private static readonly Color _grayColor = new Color(0.5f, 0.5f, 0.5f);
		
		public Text        nameLabel;
		public Image       avatar;
		public GameObject  addButtonObject;
		public Transform   loadingIconTransform;
		public GameObject  levelWidgetObject;
		public TextMeshProUGUI levelLabel;
		
		public Button      button;

		public int                                      index              { get; private set; }
		public PartyPlayerModel                         partyPlayerModel   { get; private set; }
		
		[Inject] private LobbySystem             _lobbySystem;
		[Inject] private IAssetProvider   _assetProvider;
		
		private OnPlayTeamPlayerWidgetClick              _clickCallback;
        
		public void SetClickCallback(OnPlayTeamPlayerWidgetClick clickCallback)
		{
			_clickCallback = clickCallback;
		}

		public void SetPartyPlayerModel(PartyPlayerModel newPartyPlayerModel)
		{
			partyPlayerModel = newPartyPlayerModel;
		}

		public void SetIndex(int newIndex)
		{
			index = newIndex;
		}

		public void Show()
		{
			gameObject.SetActive(true);
			
			// A filled slot disables its button, so the click callback can only come from an empty
			// slot.
			if(partyPlayerModel != null) {
				avatar.gameObject.SetActive(true);
				addButtonObject.SetActive(false);

                // A pending join greys the avatar and shows the loading icon in place of the level
                // widget.
                if (partyPlayerModel.isJoinConfirmed) {
					avatar.color = Color.white;
					loadingIconTransform.gameObject.SetActive(false);
					levelWidgetObject.SetActive(true);
					levelLabel.text = partyPlayerModel.friendModel.Level.ToDotSeparated();
				} else {
					avatar.color = _grayColor;
					loadingIconTransform.gameObject.SetActive(true);
					levelWidgetObject.SetActive(false);
				}
				
				avatar.sprite = _assetProvider.ProvideResourceByName<Sprite>(partyPlayerModel.friendModel.Avatar);
				
                nameLabel.text = partyPlayerModel.friendModel.Nick;
                nameLabel.gameObject.SetActive(true);
                button.interactable = false;
			} else {
				avatar.gameObject.SetActive(false);
				loadingIconTransform.gameObject.SetActive(false);
				addButtonObject.SetActive(true);
				nameLabel.gameObject.SetActive(false);
                button.interactable = true;
			}
		}

		public void Hide()
		{
			_clickCallback = null;
			partyPlayerModel       = null;
			gameObject.SetActive(false);
		}

		public void OnButtonClick()
		{
			_clickCallback?.Invoke(this);
		}

		private void Update()
		{
			// The loading icon spins at 100 degrees per second about the z axis, scaled by
			// deltaTime so speed does not depend on frame rate.
			loadingIconTransform.Rotate(Vector3.forward * 100 * Time.deltaTime);
		}
	}
}
