using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// How the battle is won. While the match runs, its time goes down from the round's duration
    /// and the players left alive are counted. Where characters do not come back, a team with no
    /// one alive is out, and takes the place after the teams still in; the battle ends when one team
    /// or none is left, or when the time is over, and the teams still in are placed by what the
    /// battle decided: their players still alive, then their health left.
    /// The local player's battle ends when its team is out or the battle is over.
    /// </summary>
    public class GoalSystem
    {
        [Inject]
        private LobbySystem _lobbySystem;
        [Inject]
        private BattleConfig _battleConfig;

        private readonly Dictionary<int, int> _positionsByTeam = new Dictionary<int, int>();

        public ReactiveProperty<float> timeLeft = new ReactiveProperty<float>(0f);
        public ReactiveProperty<int> remainingPlayers = new ReactiveProperty<int>(0);

        public float roundDuration { get; private set; }
        public bool isRunning { get; private set; }
        public bool isFinished { get; private set; }

        public float elapsedTime
        {
            get { return roundDuration - timeLeft.Value; }
        }

        /// <summary>
        /// True once the local player's result is known.
        /// </summary>
        public bool isLocalFinished
        {
            get { return _battleConfig.position > 0; }
        }

        public void Enable(float newRoundDuration)
        {
            Clear();
            roundDuration = newRoundDuration;
            timeLeft.Value = roundDuration;
            CountRemainingPlayers();
        }

        /// <summary>
        /// The match's clock starts.
        /// </summary>
        public void StartMatch()
        {
            isRunning = true;
        }

        public void Clear()
        {
            isRunning = false;
            isFinished = false;
            _positionsByTeam.Clear();
            timeLeft.Value = 0f;
            remainingPlayers.Value = 0;
        }

        /// <summary>
        /// The place of a team, 0 while it is still in the battle.
        /// </summary>
        public int GetPosition(int teamId)
        {
            int position;
            return _positionsByTeam.TryGetValue(teamId, out position) ? position : 0;
        }

        public void UpdateSystem()
        {
            if (!isRunning || isFinished)
            {
                return;
            }
            timeLeft.Value = Mathf.Max(timeLeft.Value - Time.deltaTime, 0f);
            CountRemainingPlayers();

            List<TeamModel> teamsIn = _lobbySystem.model.teams.Where(team => GetPosition(team.id) == 0).ToList();
            if (_battleConfig.gameMode.respawn_time <= 0f)
            {
                List<TeamModel> teamsOut = teamsIn.Where(team => !team.players.Any(IsAlive)).ToList();
                int positionOut = teamsIn.Count - teamsOut.Count + 1;
                foreach (TeamModel team in teamsOut)
                {
                    _positionsByTeam[team.id] = positionOut;
                    teamsIn.Remove(team);
                }
            }

            if (teamsIn.Count <= 1 || timeLeft.Value <= 0f)
            {
                int position = 1;
                foreach (TeamModel team in teamsIn.OrderByDescending(team => team.players.Count(IsAlive)).ThenByDescending(TeamHealth).ThenBy(team => team.id))
                {
                    _positionsByTeam[team.id] = position++;
                }
                isFinished = true;
                isRunning = false;
            }

            RoomPlayerModel localPlayer = _lobbySystem.model.localPlayer;
            if (localPlayer != null && _battleConfig.position == 0)
            {
                _battleConfig.position = GetPosition(localPlayer.teamId);
            }
        }

        private void CountRemainingPlayers()
        {
            remainingPlayers.Value = _lobbySystem.model.playersByRoomPlayerId.Values.Count(IsAlive);
        }

        private static bool IsAlive(RoomPlayerModel player)
        {
            EntityModel entityModel = player.character != null ? player.character.entityModel : null;
            return entityModel != null && !entityModel.state.GetActive(EEntityState.Dead);
        }

        private static float TeamHealth(TeamModel team)
        {
            return team.players.Where(IsAlive).Sum(player => player.character.entityModel.controller.healthController.model.currentHpStat.GetCurrentValue());
        }
    }
}
