/*
 * Shows one chat channel's messages in an EnhancedScroller list and acts as the scroller's
 * delegate, supplying the cell count, each cell's height and each cell view. Show measures a
 * reference label once and loads the channel's messages from the chat controller, precomputing a
 * local/remote flag and a height for each. It then subscribes to chat events on the message bus
 * and starts a coroutine that rewrites the elapsed-time label of each visible cell every frame.
 * The messages and their cached data sit in two parallel lists that must keep the same length and
 * order, because the delegate methods index both with the same data index. Hide deactivates the
 * object, unsubscribes and stops the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Messaging;
using zaltanix.coreserver.controllers;
using zaltanix.core.game.chat;
using zaltanix.core.game.chat.events;
using zaltanix.corebase.user;
using zaltanix.injection;
using zaltanix.ui;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.killshow
{
    public class ChatMessagesScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Selects the channel that GetChannelForMode returns: the chat controller's region
        /// channel, or a clan channel built from the user's clan id.
        /// </summary>
        public enum eChatMenuMode
        {
            Region,
            Clan,
        }

        public EnhancedScroller enhancedScroller;
        public RectTransform enhancedScrollerTransform;
        /// <summary>
        /// Prefabs for the local user's own messages and for everyone else's; Show gives them
        /// different cellIdentifier values so the scroller recycles each kind separately.
        /// </summary>
        public ChatMessageCellView localCellViewPrefab;
        public ChatMessageCellView remoteCellViewPrefab;


        /// <summary>
        /// Used only for measuring: its generation settings and text generator give each message's
        /// height before any cell exists.
        /// </summary>
        public Text referenceMessageLabel;

        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private ChatController _chatController;
        [Inject] private ChatSettings _chatSettings;
        [Inject] private UserController _userController;
        [Inject] private IMessageBus _messageBus;
        


        


        /// <summary>
        /// Set this before Show, because Show, LoadMessages and the receive handler all read it to
        /// pick the channel.
        /// </summary>
        public eChatMenuMode menuMode { get; private set; }
        private ChatMessageCellView.OnChatMessageCellView _clickCallback;

        /// <summary>
        /// LoadMessages assigns the list returned by the chat controller and reverses it in place;
        /// AddMessages and AddMessage append to its end.
        /// </summary>
        private List<ChatMessagePair> _chatMessages;
        /// <summary>
        /// Entry i holds the local flag and cell height for _chatMessages[i], so every add must
        /// also go to this list.
        /// </summary>
        private List<ChatMessageCachedData> _chatMessagesCachedData;

        /// <summary>
        /// The handler delegates are kept so the same instances can be unsubscribed later. A
        /// non-null _onMessageReceiveEvent marks the subscribed state.
        /// </summary>
        private Action<IMessageBusEvent> _onMessageReceiveEvent;
        private Action<IMessageBusEvent> _onChatConnectEvent;
        private Action<IMessageBusEvent> _onChatDisconnectEvent;
        private bool _isFirstTime;
        private Coroutine _refreshCoroutine;


        private const float CELL_PADDING = 55.0f;
        private const float CELL_PADDING_PER_LINE = 10;
        /// <summary>
        /// Zero means not yet measured; Show fills it on first use.
        /// </summary>
        private float _singleLineHeight;
        private TextGenerationSettings _textGenerationSettings;




        public void SetMenuMode(eChatMenuMode newMenuMode)
        {
            this.menuMode = newMenuMode;
        }

        public void SetClickCallback(ChatMessageCellView.OnChatMessageCellView clickCallback)
        {
            this._clickCallback = clickCallback;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            enhancedScroller.Delegate = this;

            // Measured once per instance. The reference label's rect size fixes the wrap width for
            // all later height measurements.
            if ( _singleLineHeight == 0.0f )
            {
                _textGenerationSettings = referenceMessageLabel.GetGenerationSettings( referenceMessageLabel.rectTransform.rect.size );
                _singleLineHeight = referenceMessageLabel.cachedTextGenerator.GetPreferredHeight( "a", _textGenerationSettings );
            }


            // The first Show creates both lists and assigns the prefab identifiers; later calls
            // only empty the lists.
            if ( _chatMessages == null )
            {
                this._chatMessages = new List<ChatMessagePair>();
                this._chatMessagesCachedData = new List<ChatMessageCachedData>();

                localCellViewPrefab.cellIdentifier = "l";
                remoteCellViewPrefab.cellIdentifier = "r";
            }
            else
            {
                this._chatMessages.Clear();
                this._chatMessagesCachedData.Clear();
            }

            LoadMessages();

            SubscribeToEvents();

            // Stops a loop left over from an earlier Show so that only one refresh coroutine runs.
            StopRefreshCoroutine();
            _refreshCoroutine = StartCoroutine( Refresh() );
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            this._chatMessages.Clear();

            UnsubscribeToEvents();

            StopRefreshCoroutine();
        }

        private void StopRefreshCoroutine()
        {
            if ( _refreshCoroutine != null )
            {
                StopCoroutine( _refreshCoroutine );
                _refreshCoroutine = null;
            }
        }


        /// <summary>
        /// Loops every frame until stopped, touching only the scroller's active cells. Elapsed time
        /// is the server timestamp minus the message timestamp. For example, 45 shows "&lt; 1m",
        /// while 125 goes to ToShortReadableTime with two as its first argument and seconds and
        /// minutes as its unit arguments, and the result fills the localized format.
        /// </summary>
        private IEnumerator Refresh()
        {
            string timeLapsedFormat = Language.Get( "BU_TIME_AGO", "BUILDER" );

            while ( true )
            {
                var currentTimeStamp = _serverTimeController.GetServerTimestamp();
              
                var cellViews = enhancedScroller.activeCellViews;

                for ( int i = 0; i < cellViews.Count; i ++ )
                {
                    // The cast works because GetCellView only ever hands the scroller
                    // ChatMessageCellView instances.
                    var cellView = (ChatMessageCellView)cellViews[i];
                    var chatMessageTimeStamp = cellView.message.TimeStamp;
                    var timeLapsed = currentTimeStamp - chatMessageTimeStamp;

                    if ( timeLapsed < 60 )
                    {
                        cellView.timeLapsedLabel.text = "< 1m";
                    }
                    else
                    {
                        cellView.timeLapsedLabel.text = string.Format( timeLapsedFormat,
                            timeLapsed.ToShortReadableTime( 2, TIME_UNIT.Seconds, TIME_UNIT.Minutes ) );
                    }
                }

                yield return null;
            }
        }


        private void SubscribeToEvents()
        {
            // Removing any earlier handlers first means a repeated Show does not register them
            // twice.
            UnsubscribeToEvents();

            _onMessageReceiveEvent = ( e ) =>
            {
                var chatMessageReceivedEvent = (ChatMessageReceivedEvent)e;
                // The channel is recomputed from the current menuMode on each event, and events
                // for other channels are dropped.
                var channel = GetChannelForMode( this.menuMode );

                if ( chatMessageReceivedEvent.ChannelName != channel )
                {
                    return;
                }

                AddMessages( chatMessageReceivedEvent.Senders, chatMessageReceivedEvent.Messages );
            };

            // On a connect the whole channel is reloaded from the chat controller.
            _onChatConnectEvent = ( e ) =>
            {
                LoadMessages();
            };

            _onChatDisconnectEvent = ( e ) =>
            {
            };

            _messageBus.Subscribe<ChatMessageReceivedEvent>( _onMessageReceiveEvent );
            _messageBus.Subscribe<ChatConnectEvent>( _onChatConnectEvent );
            _messageBus.Subscribe<ChatDisconnectEvent>( _onChatDisconnectEvent );
        }


        private void UnsubscribeToEvents()
        {
            // All three handlers are set and cleared together, so checking one of them is enough.
            if ( _onMessageReceiveEvent != null )
            {
                _messageBus.UnSubscribe<ChatMessageReceivedEvent>( _onMessageReceiveEvent );
                _messageBus.UnSubscribe<ChatConnectEvent>( _onChatConnectEvent );
                _messageBus.UnSubscribe<ChatDisconnectEvent>( _onChatDisconnectEvent );

                _onMessageReceiveEvent = null;
                _onChatConnectEvent = null;
                _onChatDisconnectEvent = null;
            }
        }


        /// <summary>
        /// Rebuilds both lists for the current channel and reloads the scroller. Every cached entry
        /// is recreated, so heights always match the current message set.
        /// </summary>
        private void LoadMessages()
        {
            // While _isFirstTime is false, the scroller is cleared and scrolled back to position 0
            // before the reload.
            if ( !_isFirstTime )
            {
                enhancedScroller.ClearAll();
                enhancedScroller.ScrollPosition = 0.0f;
            }
            else
            {
                _isFirstTime = true;
            }

            var channelName = GetChannelForMode( this.menuMode );

            _chatMessages = _chatController.GetChannelMessages( channelName );
            _chatMessages.Reverse();
            _chatMessagesCachedData.Clear();

            for ( int i = 0; i < _chatMessages.Count; i++ )
            {
                var chatMessagePair = _chatMessages[i];
                var chatMessage = chatMessagePair.Message as ChatMessage;
              
                var chatMessageCachedData = CreateCachedData( chatMessage );
                _chatMessagesCachedData.Add( chatMessageCachedData );
            }

            ReloadData();
        }

        /// <summary>
        /// Cell height is the measured text height, plus 10 for each whole line, plus 55. Example:
        /// with a single-line height of 20, a message measuring 50 gives FloorToInt(2.5) = 2 lines,
        /// so 50 + 2 * 10 + 55 = 125.
        /// </summary>
        private ChatMessageCachedData CreateCachedData( ChatMessage chatMessage )
        {
            var chatMessageCachedData = new ChatMessageCachedData();

            chatMessageCachedData.isLocal = IsLocalMessage( chatMessage.SenderId );

            var preferredHeight = referenceMessageLabel.cachedTextGenerator.GetPreferredHeight( chatMessage.MessageText, _textGenerationSettings );

            var numberOfLines = Mathf.FloorToInt( preferredHeight / _singleLineHeight );
            
            chatMessageCachedData.cellSize = preferredHeight + numberOfLines * CELL_PADDING_PER_LINE + CELL_PADDING;

            return chatMessageCachedData;
        }

        
        /// <summary>
        /// senders[i] pairs with messages[i]. The local user's own messages are skipped on this
        /// path, and the scroller reloads only if at least one message was added.
        /// </summary>
        private void AddMessages( string[] senders, IChatMessage[] messages )
        {
            int numberOfAddedMessages = 0;

            for ( int i = 0; i < messages.Length; i++ )
            {
                var sender = senders[i];

                if ( IsLocalMessage( sender ) )
                {
                    continue;
                }
                
                var chatMessage = messages[i] as ChatMessage;
                _chatMessages.Add( new ChatMessagePair( sender, chatMessage ) );

                var chatMessageCachedData = CreateCachedData( chatMessage );
                _chatMessagesCachedData.Add( chatMessageCachedData );

                numberOfAddedMessages++;
            }

            if ( numberOfAddedMessages > 0 )
            {
                ReloadData();
            }
        }

        private void ReloadData()
        {
            // In EnhancedScroller the argument is the scroll position factor; 1 keeps the view at
            // the end of the list, where new messages are appended.
            enhancedScroller.ReloadData(1);
        }

        /// <summary>
        /// Adds one message under its own SenderId. Unlike AddMessages, it does not skip the local
        /// user's messages, which therefore get the local prefab.
        /// </summary>
        public void AddMessage( ChatMessage message )
        {
            _chatMessages.Add( new ChatMessagePair( message.SenderId, message ) );
            var chatMessageCachedData = CreateCachedData( message );
            _chatMessagesCachedData.Add( chatMessageCachedData );
            ReloadData();
        }

        #region EnhancedScroller

        public int GetNumberOfCells( EnhancedScroller scroller )
        {
            return _chatMessages.Count;
        }

        /// <summary>
        /// Reads the cached height by the same dataIndex that GetCellView uses, so both lists must
        /// be the same length as the count returned above.
        /// </summary>
        public float GetCellViewSize( EnhancedScroller scroller, int dataIndex )
        {
            var chatMessageCachedData = _chatMessagesCachedData[dataIndex];
            return chatMessageCachedData.cellSize;
        }

        /// <summary>
        /// Chooses the prefab from the cached local flag, then asks the scroller for a recycled or
        /// new instance of it. It injects dependencies when needed, then binds the indexes, click
        /// callback, cached data and message.
        /// </summary>
        public EnhancedUI.EnhancedScroller.IEnhancedScrollerCellView GetCellView( EnhancedScroller scroller, int dataIndex, int cellIndex )
        {
            var chatMessagePair = _chatMessages[dataIndex];
            var chatMessageCachedData = _chatMessagesCachedData[dataIndex];

            ChatMessageCellView cellViewPrefab = null;

            if ( chatMessageCachedData.isLocal )
            {
                cellViewPrefab = localCellViewPrefab;
            }
            else
            {
                cellViewPrefab = remoteCellViewPrefab;
            }
            
            var cellView = scroller.GetCellView( cellViewPrefab ) as ChatMessageCellView;

            // Injection happens only for cells not yet marked as injected, and only when a Zenject
            // container is available.
            if ( !cellView.isInjected && InjectionSystem.Zenject != null )
            {
                InjectionSystem.Zenject.InjectGameObject( cellView.gameObject );
            }

            cellView.name = "Cell " + dataIndex;
            cellView.dataIndex = dataIndex;
            cellView.cellIndex = cellIndex;

            cellView.SetClickCallback( this._clickCallback );
            cellView.SetCachedData( chatMessageCachedData );
            cellView.SetMessage( chatMessagePair.Message as ChatMessage );

            return cellView;
        }

        #endregion

        public string GetChannelForMode( eChatMenuMode mode )
        {
            return GetChannelForMode( _chatController, _chatSettings, _userController, mode );
        }

        /// <summary>
        /// Static so that other widgets can resolve the same channel names without a scroller
        /// instance. The clan channel is the configured suffix followed by the clan id: a suffix
        /// "clan_" and id 7 give "clan_7". Any other mode gives an empty string.
        /// </summary>
        public static string GetChannelForMode( ChatController chatController, ChatSettings chatSettings, UserController userController, eChatMenuMode mode )
        {
            switch ( mode )
            {
                case eChatMenuMode.Region:
                    return chatController.chatRegion;
                case eChatMenuMode.Clan:
                    return chatSettings.ClanChannelSuffix + userController.View.Model.clanId;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Exact string comparison of the sender id with the local user's nick.
        /// </summary>
        private bool IsLocalMessage( string senderId )
        {
            return senderId == _userController.GetNick();
        }
    }
}
