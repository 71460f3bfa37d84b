/*
 * Keeps the room's state in one LobbyModel that every client builds from the same RPCs. Players
 * get ids in the order they are added, and those ids decide their teams. Each client reports its
 * own progress with SetPlayerLobbyStep and its character with SetPlayerCharacter. Only the master
 * client advances the room step in Update and adds bots; each client then runs the step's callback
 * in RPCSetRoomStep. Once the room is closed, the master's ServerCreateCharacterEntities builds
 * every character on all clients, using the server data stored by SendCallBattleStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using zaltanix.corebase.user;
using zaltanix.kernel;
using zaltanix.killshow.api.static_data.model;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// The room of a battle, from joining it to the match's start. Each player tells the others
    /// (by RPC) the lobby step it reached and the character it takes. The master client moves the
    /// room through its steps: it waits for players until the room is full or its countdown ends,
    /// then fills the empty places with bots and closes the lobby; then waits for everyone to be
    /// ready, to choose a character, to load the match and to be ready for it, each step at most
    /// its countdown; the match starts when the last countdown ends. Each step of the room calls
    /// the callback of the screen that shows it.
    /// </summary>
    public class LobbySystem : Photon.MonoBehaviour
    {
        /// <summary>
        /// Room steps and player steps share this enum and are compared as ints, so the order of
        /// the values is the order of progress. step_countdowns is also indexed by these values.
        /// PLAYER_LOADED, LOBBY_LOADED and CHARACTER_READY are only ever reported by players and
        /// are never set as the room step here.
        /// </summary>
        public enum eLobbyStep
        {
            ROOM_JOINED,
            PLAYER_LOADED,
            LOBBY_LOADED,
            LOBBY_CLOSED,
            LOBBY_READY,
            CHARACTER_READY,
            ALL_CHARACTERS_SELECTED,
            MATCH_LOADED,
            MATCH_READY,
            MATCH_STARTED
        }

        /// <summary>
        /// The prefab name that EntitySystem.CreateEntity builds each character from.
        /// </summary>
        private const string CHARACTER_ENTITY_PREFAB_NAME = "CharacterEntity";

        [Inject]
        private BattleConfig _battleConfig;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")]
        private UserModel _userModel;
        [Inject]
        private CharacterSystem _characterSystem;
        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private InputSystem _inputSystem;
        [Inject]
        private BattleController _battleController;
        [Inject]
        private GoalSystem _goalSystem;
        [Inject]
        private RealtimeNetworkController _realtimeNetworkController;
        [Inject]
        private DiContainer _container;
        [Inject]
        private Kernel _kernel;

        /// <summary>
        /// The screens assign these. RPCSetRoomStep, RPCMatchLoaded and RPCAddBot call them through
        /// Invoke, which skips any left unset.
        /// </summary>
        public Action<RoomPlayerModel> remotePlayerConnectedCallback;
        public Action<RoomPlayerModel> remotePlayerDisconnectedCallback;
        public Action closeLobbyCallback;
        public Action startCharacterSelectionCallback;
        public Action startLoadMatchCountdownCallback;
        public Action loadMatchCallback;
        public Action<bool> cancelMatchCallback;
        public Action matchLoadedCallback;
        public Action showMapCallback;
        public Action startMatchCallback;

        /// <summary>
        /// While the tutorial runs, it moves the room through its steps itself.
        /// </summary>
        public bool tutorialRunning;

        /// <summary>
        /// Makes sure RPCMatchLoaded goes out once per room, although Update checks the
        /// MATCH_LOADED condition every frame. OnJoinedRoom resets it.
        /// </summary>
        private bool _isMatchLoadedSent;

        public LobbyModel model { get; private set; }

        public LobbySystem()
        {
            model = new LobbyModel();
        }

        /// <summary>
        /// A player in no party leads its own.
        /// </summary>
        public bool IsPartyHost()
        {
            // True for an empty party list. False as soon as any member is marked host, whoever
            // that member is.
            return !model.partyPlayers.Exists(player => player.isPartyHost);
        }

        /// <summary>
        /// Connects and makes a room of one, as the tutorial plays in.
        /// </summary>
        public void Connect()
        {
            model.isLobbyConnecting = true;
            _realtimeNetworkController.Connect();
            // The room can only be made after the connection finishes, so a coroutine waits for
            // it.
            StartCoroutine(CreateRoomWhenConnected());
        }

        private IEnumerator CreateRoomWhenConnected()
        {
            RealtimeNetworkModel realtimeModel = _realtimeNetworkController.model;
            // Polls once per frame. If the state leaves CONNECTING for anything but CONNECTED, no
            // room is made.
            while (realtimeModel.state == RealtimeNetworkModel.EState.CONNECTING)
            {
                yield return null;
            }
            if (realtimeModel.state == RealtimeNetworkModel.EState.CONNECTED)
            {
                // One place, closed and hidden, so no other player can find or join this room.
                _realtimeNetworkController.CreateRoom(new RoomOptions { MaxPlayers = 1, IsOpen = false, IsVisible = false }, TypedLobby.Default);
            }
        }

        /// <summary>
        /// Teams must exist before AddPlayer runs, because AddPlayer indexes model.teams by team
        /// id.
        /// </summary>
        private void OnJoinedRoom()
        {
            model.Clear();
            model.isLobbyConnecting = true;
            model.maxPlayers = _battleConfig.gameMode.maxPlayers;
            for (int i = 0; i < _battleConfig.gameMode.teams; i++)
            {
                model.teams.Add(new TeamModel(i));
            }
            _isMatchLoadedSent = false;

            // The local player takes the next free id, which is the number of players the model
            // holds at this point.
            RoomPlayerModel localPlayer = AddPlayer(PhotonNetwork.player, _userModel.id_user, _userModel.nick.Value);
            model.localPlayer = localPlayer;
            model.isLobbyInitialized = true;
            if (PhotonNetwork.isMasterClient)
            {
                // Only the master sets the first room step; this starts the countdown that Update
                // checks.
                SetRoomStep(eLobbyStep.ROOM_JOINED);
            }
            // The RPC also reaches this client, which sets its own lobbyStep the same way as
            // everyone else's.
            SetPlayerLobbyStep(eLobbyStep.PLAYER_LOADED);
        }

        private void OnLeftRoom()
        {
            model.Clear();
        }

        private RoomPlayerModel AddPlayer(PhotonPlayer photonPlayer, string userId, string userName)
        {
            // Ids are added in order, so with players_per_team 2, ids 0 and 1 form team 0, ids 2
            // and 3 team 1, and ids 4 and 5 team 2. Max(…,1) prevents division by zero.
            // model.teams must hold the resulting index; the List indexer throws if it does not.
            int roomPlayerId = model.playersByRoomPlayerId.Count;
            var player = new RoomPlayerModel(roomPlayerId)
            {
                photonPlayer = photonPlayer,
                userId = userId,
                userName = userName,
                teamId = roomPlayerId / Mathf.Max(_battleConfig.gameMode.players_per_team, 1)
            };
            model.playersByRoomPlayerId[roomPlayerId] = player;
            // Bots have no PhotonPlayer, so they can only be found by room player id.
            if (photonPlayer != null)
            {
                model.playersByActorId[photonPlayer.ID] = player;
            }
            model.teams[player.teamId].players.Add(player);
            return player;
        }

        /// <summary>
        /// Needs model.localPlayer, which exists only after OnJoinedRoom.
        /// </summary>
        public void SetPlayerLobbyStep(eLobbyStep step)
        {
            photonView.RPC("RPCSetPlayerLobbyStep", PhotonTargets.All, model.localPlayer.roomPlayerId, (int)step);
        }

        public void SetPlayerCharacter(string characterTemplateId, string[] arsenal)
        {
            photonView.RPC("RPCSetPlayerCharacter", PhotonTargets.All, model.localPlayer.roomPlayerId, characterTemplateId, arsenal);
        }

        /// <summary>
        /// The local player goes to the battle with the character it chose, or the first one of
        /// the game when it chose none, at the level it has it.
        /// </summary>
        public void InitializeLocalRoomPlayer()
        {
            RoomPlayerModel localPlayer = model.localPlayer;
            if (string.IsNullOrEmpty(localPlayer.characterTemplateId.Value))
            {
                // Fills an empty choice only. First takes the first key the dictionary enumerates,
                // and throws if there are no characters.
                localPlayer.characterTemplateId.Value = _gameStaticModel.characters.Keys.First();
            }
        }

        /// <summary>
        /// Tells the server the battle starts with these teams; its answer holds each player's
        /// characters and cards, which the battle is built from.
        /// </summary>
        public void SendCallBattleStart()
        {
            // Stays WAITING until the server call ends in SUCCESS or FAIL; readers poll this
            // field.
            _battleConfig.battleStartDataReceived = BattleConfig.eDataStatus.WAITING;
            var teams = new Dictionary<string, Dictionary<string, string>>();
            foreach (TeamModel team in model.teams)
            {
                // Each team key, such as "0", maps the userId of each human in it to a template
                // id, for example {"u1":"charA"}. Bots are left out, so a team of bots only sends
                // an empty map. A userId repeated within a team makes ToDictionary throw.
                teams[team.id.ToString()] = team.players.Where(player => !player.isBot)
                    .ToDictionary(player => player.userId, player => player.characterTemplateId.Value);
            }
            var call = _container.Resolve<CallBattleStart>();
            call.battleId = PhotonNetwork.room.Name;
            // PhotonNetwork.time is a double in seconds; the cast drops the fraction.
            call.time = (int)PhotonNetwork.time;
            call.waitTime = Mathf.FloorToInt(_battleConfig.waitTime);
            call.teams = teams;
            call.Call(ok =>
            {
                // Entries with the same user id overwrite the earlier ones in battlePlayers.
                foreach (KeyValuePair<string, BattlePlayerModel> player in call.players)
                {
                    _battleConfig.battlePlayers[player.Key] = player.Value;
                }
                _battleConfig.battleStartDataReceived = BattleConfig.eDataStatus.SUCCESS;
            }, failed => _battleConfig.battleStartDataReceived = BattleConfig.eDataStatus.FAIL);
        }

        /// <summary>
        /// The master client makes every player's character, on every client.
        /// </summary>
        public void ServerCreateCharacterEntities()
        {
            // Sorted so the RPCs go out in id order. AllBuffered makes Photon replay them to
            // clients that join later.
            foreach (RoomPlayerModel player in model.playersByRoomPlayerId.Values.OrderBy(player => player.roomPlayerId))
            {
                TeamModel team = model.teams[player.teamId];
                // The player's position in its team's list picks its spawn point in
                // RPCCreateCharacterEntity.
                photonView.RPC("RPCCreateCharacterEntity", PhotonTargets.AllBuffered, player.roomPlayerId, player.nextEntityId, team.players.IndexOf(player));
            }
        }

        private void Update()
        {
            // While the tutorial runs, Update drives nothing.
            if (!model.isLobbyInitialized || tutorialRunning)
            {
                return;
            }
            // The local player has loaded the match once the kernel has entered its map.
            if (model.networkRoomLobbyStep == (int)eLobbyStep.MATCH_LOADED && model.localPlayer.lobbyStep.Value < (int)eLobbyStep.MATCH_LOADED
                && !_kernel.changingMainScene)
            {
                SetPlayerLobbyStep(eLobbyStep.MATCH_LOADED);
            }
            // The check above runs on every client; only the master goes past this point.
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }
            // endCountdownTime is the deadline RPCSetRoomStep stored for the current room step.
            bool countdownOver = PhotonNetwork.time >= model.endCountdownTime;
            // Only humans are waited for. AllReached on an empty list is true, so a room with no
            // humans passes each waiting step at once.
            List<RoomPlayerModel> humans = model.playersByRoomPlayerId.Values.Where(player => !player.isBot).ToList();
            switch ((eLobbyStep)model.networkRoomLobbyStep)
            {
                case eLobbyStep.ROOM_JOINED:
                    // For example, with maxPlayers 6 and 4 humans when the countdown ends, bots
                    // take the 2 free places and the lobby closes.
                    if (countdownOver || humans.Count >= model.maxPlayers)
                    {
                        AddBots();
                        SetRoomStep(eLobbyStep.LOBBY_CLOSED);
                    }
                    break;
                case eLobbyStep.LOBBY_CLOSED:
                    // The test is >=, so a human already past LOBBY_READY counts as ready.
                    if (countdownOver || AllReached(humans, eLobbyStep.LOBBY_READY))
                    {
                        SetRoomStep(eLobbyStep.LOBBY_READY);
                    }
                    break;
                case eLobbyStep.LOBBY_READY:
                    if (countdownOver || AllReached(humans, eLobbyStep.CHARACTER_READY))
                    {
                        SetRoomStep(eLobbyStep.ALL_CHARACTERS_SELECTED);
                    }
                    break;
                // Character selection has ended; the countdown is only the time before the match
                // loads.
                case eLobbyStep.ALL_CHARACTERS_SELECTED:
                    if (countdownOver)
                    {
                        SetRoomStep(eLobbyStep.MATCH_LOADED);
                    }
                    break;
                // This step has no countdown: it waits for every human to report MATCH_READY, with
                // no time limit.
                case eLobbyStep.MATCH_LOADED:
                    // Anyone who reached MATCH_READY has also passed MATCH_LOADED, so this RPC
                    // goes out no later than the frame in which the room moves on.
                    if (!_isMatchLoadedSent && AllReached(humans, eLobbyStep.MATCH_LOADED))
                    {
                        _isMatchLoadedSent = true;
                        photonView.RPC("RPCMatchLoaded", PhotonTargets.All);
                    }
                    if (AllReached(humans, eLobbyStep.MATCH_READY))
                    {
                        SetRoomStep(eLobbyStep.MATCH_READY);
                    }
                    break;
                case eLobbyStep.MATCH_READY:
                    // MATCH_STARTED has no case, so Update leaves the room there.
                    if (countdownOver)
                    {
                        SetRoomStep(eLobbyStep.MATCH_STARTED);
                    }
                    break;
            }
        }

        private static bool AllReached(List<RoomPlayerModel> players, eLobbyStep step)
        {
            return players.All(player => player.lobbyStep.Value >= (int)step);
        }

        /// <summary>
        /// Bots take the free places: each plays a random bot of the game data, always ready.
        /// </summary>
        private void AddBots()
        {
            // The count grows only when RPCAddBot runs on this client, so the loop ends as those
            // calls add players.
            while (model.playersByRoomPlayerId.Count < model.maxPlayers)
            {
                BotStaticModel bot = _gameStaticModel.GetRandomBot();
                photonView.RPC("RPCAddBot", PhotonTargets.AllBuffered, bot.id);
            }
        }

        private void SetRoomStep(eLobbyStep step)
        {
            // Needs an entry for each step value used; MATCH_STARTED, for example, reads index 9.
            float countdown = _battleConfig.lobby.step_countdowns[(int)step];
            // PhotonNetwork.time is Photon's shared server time, so every client compares its
            // clock against the same deadline.
            photonView.RPC("RPCSetRoomStep", PhotonTargets.All, (int)step, PhotonNetwork.time + countdown);
        }

        [PunRPC]
        private void RPCSetRoomStep(int step, double endCountdownTime)
        {
            model.networkRoomLobbyStep = step;
            model.endCountdownTime = endCountdownTime;
            switch ((eLobbyStep)step)
            {
                case eLobbyStep.LOBBY_CLOSED:
                    Invoke(closeLobbyCallback);
                    break;
                case eLobbyStep.LOBBY_READY:
                    Invoke(startCharacterSelectionCallback);
                    break;
                case eLobbyStep.ALL_CHARACTERS_SELECTED:
                    Invoke(startLoadMatchCountdownCallback);
                    break;
                case eLobbyStep.MATCH_LOADED:
                    Invoke(loadMatchCallback);
                    break;
                case eLobbyStep.MATCH_READY:
                    Invoke(showMapCallback);
                    break;
                case eLobbyStep.MATCH_STARTED:
                    // The goal system starts before the screen is told.
                    _goalSystem.StartMatch();
                    Invoke(startMatchCallback);
                    break;
            }
        }

        [PunRPC]
        private void RPCMatchLoaded()
        {
            Invoke(matchLoadedCallback);
        }

        [PunRPC]
        private void RPCSetPlayerLobbyStep(int roomPlayerId, int step)
        {
            RoomPlayerModel player;
            // An id this client doesn't know is ignored.
            if (model.playersByRoomPlayerId.TryGetValue(roomPlayerId, out player))
            {
                player.lobbyStep.Value = step;
            }
        }

        [PunRPC]
        private void RPCSetPlayerCharacter(int roomPlayerId, string characterTemplateId, string[] arsenal)
        {
            RoomPlayerModel player;
            if (model.playersByRoomPlayerId.TryGetValue(roomPlayerId, out player))
            {
                player.arsenal = arsenal;
                player.characterTemplateId.Value = characterTemplateId;
            }
        }

        [PunRPC]
        private void RPCAddBot(string botId)
        {
            // Bots beyond maxPlayers are dropped.
            if (model.playersByRoomPlayerId.Count >= model.maxPlayers)
            {
                return;
            }
            BotStaticModel bot = _gameStaticModel.GetBot(botId);
            // Its name in the form of a player's nick, name#id.
            RoomPlayerModel player = AddPlayer(null, null, bot.name + "#" + bot.id);
            player.isBot = true;
            player.botId = bot.id;
            player.characterLevel = bot.level;
            player.arsenal = bot.arsenal;
            player.characterTemplateId.Value = bot.character;
            // Bots start at the last player step before the match, so no step waits for them.
            player.lobbyStep.Value = (int)eLobbyStep.MATCH_READY;
            Invoke(remotePlayerConnectedCallback, player);
        }

        /// <summary>
        /// Builds a player's character at its team's spawn point with the data the server sent for
        /// the battle (a bot's from its own data); the local player's becomes the one the input
        /// drives.
        /// </summary>
        [PunRPC]
        private void RPCCreateCharacterEntity(int roomPlayerId, int entityId, int spawnIndex)
        {
            // The indexer throws for an unknown id, so the player must have been added before this
            // RPC.
            RoomPlayerModel player = model.playersByRoomPlayerId[roomPlayerId];
            // An entity id that already exists makes the call do nothing, so a repeated RPC builds
            // nothing twice.
            if (_entitySystem.GetModel(entityId) != null)
            {
                return;
            }
            string templateId = player.characterTemplateId.Value;
            int level = player.characterLevel;
            BattlePlayerModel battlePlayer;
            // Humans take the level of the matching character in the server's battle data. Bots,
            // and humans with no match, keep player.characterLevel.
            if (!player.isBot && _battleConfig.battlePlayers.TryGetValue(player.userId, out battlePlayer) && battlePlayer.characters != null)
            {
                CharacterDynamicModel character = battlePlayer.characters.Values.FirstOrDefault(c => c.templateId == templateId);
                if (character != null)
                {
                    level = character.level;
                }
            }
            // A null arsenal becomes empty, and null or empty card ids are dropped.
            var arsenal = new List<string>((player.arsenal ?? new string[0]).Where(card => !string.IsNullOrEmpty(card)));
            CharacterModel characterModel = _characterSystem.CreateCharacterModelByID(templateId, templateId, arsenal, level);
            characterModel.id = entityId;
            _characterSystem.AddModel(characterModel);
            player.character = characterModel;

            // False while there is no local player.
            bool isLocalTeam = model.localPlayer != null && model.localPlayer.teamId == player.teamId;
            EntityModel entityModel = _characterSystem.CreateCharacterEntityModel(entityId, characterModel, roomPlayerId, player.teamId, isLocalTeam);

            TeamSpawnsModel spawns = _battleController.mapController.currentGameModeModel.teamSpawns[player.teamId];
            // The index wraps around: with 3 spawns, index 4 uses spawn 1. A team with no spawns
            // throws on the modulo.
            Transform spawn = spawns.spawns[spawnIndex % spawns.spawns.Length];
            EntityController entity = _entitySystem.CreateEntity(entityModel, CHARACTER_ENTITY_PREFAB_NAME, spawn.position, spawn.rotation);
            // An owner id of 0 gives the view no player owner, and Photon has the master client
            // control it. MoveSystem then moves bots only on the master.
            entity.photonView.ownerId = player.isBot || player.photonPlayer == null ? 0 : player.photonPlayer.ID;
            entity.AddEntityHudWidget();
            characterModel.controller.SetEntityWidget(entity.entityHudWidget);
            // Compared by reference with the model's local player object.
            if (player == model.localPlayer)
            {
                _inputSystem.SetLocalCharacter(characterModel.controller);
            }
        }

        /// <summary>
        /// Both helpers let unset callbacks be skipped quietly.
        /// </summary>
        private static void Invoke(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }

        private static void Invoke<T>(Action<T> callback, T value)
        {
            if (callback != null)
            {
                callback(value);
            }
        }
    }
}
