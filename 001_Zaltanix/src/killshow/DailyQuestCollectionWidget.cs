/*
 * Lists a daily quest group in a fixed set of DailyQuestWidget slots, handles claim clicks and
 * animates the list after a successful claim. A claim goes through QuestsSystem.Claim, and on
 * success resource icons fly from the claimed slot. If the response carries gacha prizes, a popup
 * opens; otherwise a stepwise animation hides the claimed widget, moves the later widgets up and
 * then rebuilds the slots through Refresh. The claiming flag blocks further clicks until a
 * failure, the popup callback or Refresh clears it.
 */
using System;
using System.Collections.Generic;
using zaltanix.coreserver.calls.quests;
using zaltanix.coreserver.calls.gachas;
using DG.Tweening;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using zaltanix.ui;
using Zenject;
using UnityEngine;

namespace zaltanix.killshow
{
    public class DailyQuestCollectionWidget : MonoBehaviour
    {
        /// <summary>
        /// True from a claim click until OnClaimedFail, the gacha popup callback or Refresh resets
        /// it.
        /// </summary>
        public bool claiming;
        
        [Inject] private MenuProvider _menuProvider;
        [Inject] private MenuController _menuController;
        [Inject] private QuestsSystem _questsSystem;
        [Inject] private FlyingResourcesController _flyingResources;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;

        public List<DailyQuestWidget> widgets;

        private QuestGroup questGroup;
        private string questGroupID;
        /// <summary>
        /// Set while a tween started by DoAnim is pending. FinishTween advances only while this is
        /// set, so when several widgets finish together the steps still advance only once.
        /// </summary>
        private bool waitingTween;
        /// <summary>
        /// Refresh passes i &gt;= _indexTemp as the last argument to each widget's Initialize.
        /// Initialize starts it at 10, and each claim sets it to the clicked slot.
        /// </summary>
        private int _indexTemp;
        private int lastClaimedIndex;
        private string lastClaimedResource;
        /// <summary>
        /// The DoAnim step: 0 hides the claimed widget, 1 moves the later widgets up, and 2
        /// refreshes.
        /// </summary>
        private int currentStep;
        private CallQuestsClaim call;
        
        public void Initialize( QuestGroup _questGroup, string _questGroupID )
        {
            this.claiming = false;
            this._indexTemp = 10;

            this.questGroupID = _questGroupID;
            this.questGroup = _questGroup;
            this.Refresh();
        }

        /// <summary>
        /// Ignored while a claim is pending. Records the slot and the first reward resource for the
        /// flying-icon effect in OnClaimedOk.
        /// </summary>
        private void OnClaimQuestClick( Quest _quest, int _index )
        {
            if ( this.claiming )
            {
                return;
            }

            this.claiming = true;
            this.lastClaimedIndex = this._indexTemp = _index;
            this.lastClaimedResource = _quest.Template.reward_resource[0];
            _questsSystem.Claim( this.questGroup, _quest, this.OnClaimedOk, this.OnClaimedFail );
        }

        private void DoAnim()
        {
            switch ( currentStep )
            {
                case 0:
                    currentStep++;
                    waitingTween = true;
                    widgets[_indexTemp].Disappear();
                    
                    break;
                // With 4 widgets and slot 1 claimed, _indexTemp becomes 2, widgets 2 and 3 move
                // up, and it ends at 3. If slot 3 was claimed, it becomes 4 and is stepped back to
                // 3, and Refresh runs without any move-up tween.
                case 1:
                    currentStep++;
                    this._indexTemp++;

                    if ( this._indexTemp < this.widgets.Count )
                    {
                        for ( int i = this._indexTemp; i < this.widgets.Count; i++ )
                        {
                            waitingTween = true;
                            widgets[i].GoUp();
                            this._indexTemp = i;
                        }
                    }
                    else
                    {
                        this._indexTemp--;
                        this.Refresh();
                    }
                    break;
                case 2:
                    this.Refresh();
                    break;
            }
        }
        
        /// <summary>
        /// Each widget receives this as its tween callback from Refresh.
        /// </summary>
        private void FinishTween()
        {
            if ( waitingTween )
            {
                waitingTween = false;
                this.DoAnim();
            }
        }

        private void OnClaimedOk( CallQuestsClaim _call )
        {
            call = _call;
            Debug.LogError( "CLAIMED OK!" );
            
            Transform t = null;

            // A null transform is passed when the claimed index has no widget.
            if ( lastClaimedIndex < widgets.Count )
            {
                t = widgets[lastClaimedIndex].transform;
            }
            _flyingResources.ActiveIcons( this.lastClaimedResource, t );
            
            // When the response carries gacha prizes, they are announced on the message bus and
            // shown in a popup, and the claim animation does not start.
            if( _call.questGachaReward != null && _call.questGachaReward.gacha != null && _call.questGachaReward.gacha.Count > 0 )
            {
                _messageBus.Notify<EventGachaCallSuccessful>( new EventGachaCallSuccessful( _call.questGachaReward.gacha.ToArray() ) );
                OpenGachaPopup();
            }
            else
            {
                currentStep = 0;
                this.DoAnim();
            }
        }
        
        private void OpenGachaPopup()
        {
            // The menu loads asynchronously, and claiming is released only in this callback. The
            // prizes come from the response stored in OnClaimedOk.
            _menuProvider.GetMenu<OpenGachaMenu>( "OpenGachaMenu", menu =>
            {
                claiming = false;

                TopWidgetBar topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>( "TopWidgetBar" );
                topWidgetBar.Hide();

                var sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>( "SideWidgetBar" );
                sideWidgetBar.Hide();

                menu.SetPreviousMenu( OpenGachaMenu.ePreviousMenu.MAIN_MENU );
                menu.SetChestViewName( "Loot_Box" );
                menu.SetPrizes( call.questGachaReward.gacha.ToArray() );

                _menuController.ShowMainMenu( menu );
            } );
        }

        private void OnClaimedFail( CallQuestsClaim _call )
        {
            this.claiming = false;
            Debug.LogError( "CLAIMED FAIL!" );
        }

        /// <summary>
        /// Slot i gets the quest whose id is at position i in the group's list. Claimed quests and
        /// positions beyond the widget count are skipped, which leaves those slots as they were.
        /// </summary>
        private void Refresh()
        {
            this.claiming = false;
            int count = this.questGroup.Data.quests.Length;

            for ( int i = 0; i < count; i++ )
            {
                string _id = this.questGroup.Data.quests[i];
                Quest _quest = this.questGroup.Quests[_id];

                if ( !_quest.Data.is_claimed && i < this.widgets.Count )
                {
                    this.widgets[i].Initialize( _quest, i, this.FinishTween, this.OnClaimQuestClick, i >= this._indexTemp );
                }
            }

            // Slots beyond the quest count are initialized with a null quest and index -1.
            if ( count < this.widgets.Count )
            {
                for ( int k = count; k < this.widgets.Count; k++ )
                {
                    this.widgets[k].Initialize( null,-1, null, null, k >= this._indexTemp );
                }
            }
        }
    }
}
