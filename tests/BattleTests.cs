using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Xunit;
using Zaltanix.GameServer;
using Zaltanix.Host;
using zaltanix.corebase.user;
using zaltanix.killshow;
using Zenject;

namespace Zaltanix.Tests
{
    /// <summary>
    /// The battle, through the host's battle scene against a server stand-in: a whole battle with
    /// bots, and the rules it rests on in a started match whose bots and player stand still.
    /// </summary>
    public class BattleTests
    {
        /// <summary>
        /// The player's account one point short of its next level, with a battle won today: the
        /// battle levels it up, so the screens after it go through the level-up's chest before the
        /// rating and the lobby, where the victory box opens on the wins.
        /// </summary>
        [Fact]
        public void ABattleWithBotsIsFoughtToItsEndAndTheServersReplyGoesToThePlayersData()
        {
            using (var sandbox = new ServerSandbox())
            {
                var log = new List<string>();
                var exceptions = new List<string>();
                // Records every logged message, and keeps each exception with its stack trace in a
                // separate list. The assertions below read what bots and player did from these
                // lines, and show the last lines or the first exceptions when they fail.
                Application.LogCallback record = (message, trace, type) =>
                {
                    log.Add(message);
                    if (type == LogType.Exception)
                    {
                        exceptions.Add(message + "\n" + trace);
                    }
                };
                Application.logMessageReceived += record;
                BattlePlayer player = BattleScene.Start();
                PlayerData server = sandbox.Server.State.Players.Values.Single();
                GameDynamicModel data = Container.Resolve<GameDynamicModel>("localplayer");
                var main = (CharacterDynamicModel)data.GetMainCharacter();
                // The client and server copies of the main character are given the same xp, 99, so
                // any later difference between them comes from the battle's reply.
                main.xp = server.characters[main.id].xp = 99;
                server.Count("PVP_WIN", 1);
                // The match must start within 60. The health models are read only after the start,
                // from the characters present at that point.
                Assert.True(BattleScene.Play(() => player.isMatchStarted, 60f));
                RoomPlayerModel local = Get<LobbySystem>().model.localPlayer;
                // The player's own log lines begin with this name. It is used to tell the player's
                // kills and skill uses apart from the bots' in the log.
                string localName = "#battle# " + local.userName + " (team " + local.teamId + ")";
                HealthModel[] health = Characters().Select(e => e.controller.entityReferences.healthController.model).ToArray();
                // The result is not asserted here. If the battle runs out of time, the hasReply
                // and isBackInLobby checks below report it, together with the last 20 log lines.
                BattleScene.Play(() => player.isBattleOver, BattleScene.MaxBattleTime);
                var menus = Object.FindObjectOfType<zaltanix.ui.MenuProvider>();
                Assert.True(menus.GetMenuNow<FinishBattleMenu>("FinishBattleMenu").isVisible);
                FinishBattleMenuModel finish = Get<BattleController>().finishBattleMenuModel;
                BattleScene.Play(() => player.isBackInLobby, 60f);
                // The lobby's victory box, pressed, shows the battles won today.
                BattleScene.Press(menus.GetMenuNow<MainMenu>("MainMenu").victoryBoxWidget, "OnClickWidget");
                // The handler is removed so that this static event does not keep writing into this
                // test's lists while later tests run.
                Application.logMessageReceived -= record;

                // Only the last 20 log lines go into this failure message, and at most three
                // exception traces into the next one.
                Assert.True(player.hasReply, string.Join("\n", log.Skip(log.Count - 20)));
                Assert.True(exceptions.Count == 0, string.Join("\n", exceptions.Take(3)));
                // Both sides fight: damage is dealt, a bot kills, the player uses its skills.
                Assert.True(health.Sum(h => h.maxHpStat.GetCurrentValue() - h.currentHpStat.GetCurrentValue()) > 0f);
                // A kill line that does not start with the player's name shows that a bot killed
                // someone.
                Assert.Contains(log, line => line.Contains(" killed ") && !line.StartsWith(localName + " killed "));
                Assert.Contains(log, line => line.StartsWith(localName + " uses "));
                Assert.Contains(log, line => line.StartsWith("#battle# the battle is over: place "));
                CallBattleEnd reply = finish.callBattleEnd;
                var account = (CharacterDynamicModel)data.GetMainCharacter();
                // Elo must be the value the finish menu saw before the battle plus the reply's
                // change; for example, 1000 and -15 give 985. It is read from the project context,
                // whose GameObject is kept across scene loads.
                Assert.Equal(finish.previousElo + reply.eloDelta, ProjectContext.Instance.Container.Resolve<UserModel>("localplayer").elo.Value);
                // Gold must be 300 plus the gold earned plus every gold prize; for example, 20
                // earned and one gold prize of 50 give 370.
                Assert.Equal(300 + reply.goldEarned + reply.prizes.Where(prize => prize.json == "gold").Sum(prize => prize.value),
                    data.players.Values.Single().resources["gold"]);
                // After the reply, the client's xp and level must match the server's.
                Assert.Equal(server.characters[account.id].xp, account.xp);
                Assert.Equal(server.characters[account.id].level, account.level);
                // Back through the level-up's chest, whose prizes the player holds, and the rating.
                Assert.True(player.isBackInLobby, string.Join("\n", log.Skip(log.Count - 20)));
                // The level must be 1, and at least one prize that is not gold must now match an
                // item the player holds by template id.
                Assert.Equal(1, account.level);
                Assert.Contains(reply.prizes, prize => prize.json != "gold" && data.items.Values.Any(item => item.templateId == prize.json));
                // Each screen after the battle logs a line when it shows, and all three lines must
                // appear.
                foreach (string screen in new[] { "LevelUpMenu", "OpenGachaMenu", "EloChangeMenu" })
                {
                    Assert.Contains("#battle# the " + screen + " screen shows", log);
                }
                Assert.True(menus.GetMenuNow<MainMenu>("MainMenu").isVisible);
                Assert.True(menus.GetMenuNow<VictoryBoxPopup>("VictoryBoxPopup").isVisible);
                // Short of the quest's three wins, its steps show the wins so far.
                VictoryBoxProgressStep[] steps = menus.GetMenuNow<MainMenu>("MainMenu").victoryBoxWidget.steps;
                // One win was counted before the battle, so the count is 1 after a loss and 2
                // after a win. With 2 wins, two steps are full and the quest shows "2/3".
                Assert.InRange(server.Counted("PVP_WIN"), 1, 2);
                Assert.Equal(server.Counted("PVP_WIN"), steps.Count(step => step.bar.fillAmount == 1f));
                var quest = Get<Zaltanix.Frameworks.Quests.Warehouses.QuestsGroupsWarehouse>().Find("DAILY_VICTORY").Quests.Values.Single();
                Assert.Equal(server.Counted("PVP_WIN") + "/3", quest.Data.visual_progress[0]);
                // The battle counts in the player's statistics, which the lobby's screens read.
                Assert.Equal(1, data.statisticsWarehouse.Find("PVP_PLAYED").Data.int_value);
            }
        }

        [Fact]
        public void TheMatchmakingMachineLeavesReconnectsAndMakesAClosedRoomOfOne()
        {
            using (new ServerSandbox())
            {
                Assert.NotNull(BattleScene.Start());
                var realtime = Get<RealtimeNetworkController>();
                // The machine is added only once matchmaking is filling a room, which is the state
                // the test expects again at its end.
                Assert.True(BattleScene.Play(() => realtime.model.state == RealtimeNetworkModel.EState.FILLING_ROOM, 10f));

                // The three actions run in order: each state moves on when its action finishes,
                // and the chain ends in the empty Done state.
                var fsm = Get<MatchmakingController>().gameObject.AddComponent<PlayMakerFSM>();
                fsm.Fsm.AddState("Leave", new DisconnectMatchmaking());
                fsm.Fsm.AddState("Connect", new ConnectRealtimeNetwork());
                fsm.Fsm.AddState("Room", new CreateHighPingMatchRoom());
                fsm.Fsm.AddState("Done");
                fsm.Fsm.AddTransition("Leave", HutongGames.PlayMaker.Fsm.FinishedEvent, "Connect");
                fsm.Fsm.AddTransition("Connect", HutongGames.PlayMaker.Fsm.FinishedEvent, "Room");
                fsm.Fsm.AddTransition("Room", HutongGames.PlayMaker.Fsm.FinishedEvent, "Done");

                // Reaching Done is not enough on its own. The network must also be filling a room
                // again, and that room must be one for a single player, closed and hidden.
                Assert.True(BattleScene.Play(() => fsm.ActiveStateName == "Done" && realtime.model.state == RealtimeNetworkModel.EState.FILLING_ROOM, 10f));
                Assert.Equal(1, PhotonNetwork.room.MaxPlayers);
                Assert.False(PhotonNetwork.room.IsOpen || PhotonNetwork.room.IsVisible);
            }
        }

        [Fact]
        public void AtTimeOutTheTeamsStillInArePlacedByPlayersAliveThenHealthLeft()
        {
            using (new ServerSandbox())
            {
                EntityModel local = StartMatch();
                EntityModel[] characters = Characters().ToArray();
                EntityModel weakened = characters.First(e => e.teamId == local.teamId);
                EntityModel fallen = characters.First(e => e.teamId != local.teamId);
                // One ally loses 300 health, and one enemy takes enough damage to die, which the
                // Play call below waits for.
                weakened.controller.entityReferences.healthController.ReceiveDamage(0, 300f, false);
                fallen.controller.entityReferences.healthController.ReceiveDamage(0, 10000f, false);
                var goal = Get<GoalSystem>();
                Assert.True(BattleScene.Play(() => fallen.state.GetActive(EEntityState.Dead), 1f));
                // With half a frame left, the goal ends on the next frame played.
                goal.timeLeft.Value = BattleScene.FrameTime / 2f;
                Assert.True(BattleScene.Play(() => goal.isFinished, 1f));

                // Worked ranking: the third team has everyone alive at full health, so it places
                // 1. The local team has everyone alive but 300 health less, so it places 2. The
                // fallen enemy's team has one fewer alive, so it places 3 whatever its health. The
                // test needs at least three teams.
                int other = characters.Select(e => e.teamId).First(team => team != local.teamId && team != fallen.teamId);
                Assert.Equal(1, goal.GetPosition(other));
                Assert.Equal(2, goal.GetPosition(local.teamId));
                Assert.Equal(3, goal.GetPosition(fallen.teamId));
            }
        }

        [Fact]
        public void AWeaponHeldOnTheAimJoystickFiresRoundAfterRoundAsAnEarlierUseEnds()
        {
            using (new ServerSandbox())
            {
                EntityModel local = StartMatch();
                AttackModel attack = Get<InputSystem>().localCharacterAttackModel;
                float clip = attack.ammoLeft.Value;
                // A rocket still flying when the weapon starts: its use ends while the weapon's goes on.
                Get<SkillSystem>().UseSkill(Skill(local, "rocket"), Vector3.forward);
                Assert.True(BattleScene.Play(() => !attack.isCastingAttack, 1f));
                ETCJoystickSwap aim = Get<GameController>().aimJoystick;
                // The weapon is selected before the swipe starts, so holding the stick aims the
                // weapon and not the rocket.
                attack.selectedSkill = attack.weaponSkill;
                aim.StartSwipe(Vector3.zero, null);
                aim.axis = Vector2.up;

                // Nothing is awaited here. Holding the aim for 1.5 must spend at least three
                // rounds, so the weapon has to fire again and again while the stick is held, not
                // once per press.
                BattleScene.Play(() => false, 1.5f);

                Assert.True(attack.ammoLeft.Value <= clip - 3f, attack.ammoLeft.Value + " of " + clip + " rounds left");
            }
        }

        [Fact]
        public void ASkillUsedWaitsOutItsCooldownBeforeItCanBeUsedAgain()
        {
            using (new ServerSandbox())
            {
                EntityModel local = StartMatch();
                SkillModel rocket = Skill(local, "rocket");
                var skills = Get<SkillSystem>();

                skills.UseSkill(rocket, Vector3.forward);
                // The rocket sets its own cooldown when it fires.
                float cooldown = rocket.cooldownLeft.Value;
                Assert.True(cooldown > 0f);
                // Halfway through the cooldown (for example 2 of 4), a second use must not reset
                // it, so about 2 must remain, within 0.1.
                BattleScene.Play(() => false, cooldown / 2f);
                skills.UseSkill(rocket, Vector3.forward);
                Assert.InRange(rocket.cooldownLeft.Value, cooldown / 2f - 0.1f, cooldown / 2f + 0.1f);

                // Once the cooldown reaches zero within one more full cooldown, the next use sets
                // it back to exactly the full value.
                Assert.True(BattleScene.Play(() => rocket.cooldownLeft.Value <= 0f, cooldown));
                skills.UseSkill(rocket, Vector3.forward);
                Assert.Equal(cooldown, rocket.cooldownLeft.Value);
            }
        }

        [Fact]
        public void UnderADamageBuffHitsDoMoreDamageAndAnImmuneTargetTakesNone()
        {
            using (new ServerSandbox())
            {
                // The player takes only these two cards, which become the battle's card widgets in
                // this order.
                EntityModel local = StartMatch("explosive_grenade", "damage_buff");
                // Each card's frame is full while the card holds all its charges (2 and 1).
                BattleSkillWidget[] cards = Object.FindObjectOfType<zaltanix.ui.MenuProvider>().GetMenuNow<BattleMenu>("BattleMenu").arsenalCardWidgets;
                Assert.Equal(new[] { 1f, 1f }, cards.Select(card => card.fullFrame.fillAmount));
                EntityModel enemy = Enemies(local).First();
                var grenade = (ExplosiveGrenadeCard)Get<SkillSystem>().GetInitializedSkillUse(Skill(local, "explosive_grenade"));
                var point = new Vector3(0f, 0f, 16f);
                // The enemy stands 1 unit from the impact point.
                Place(enemy, point + Vector3.right);

                // Damage returns the health the enemy lost to one impact, so the three readings
                // can be compared directly.
                float unbuffed = Damage(enemy, () => grenade.Impact(point));
                Get<SkillSystem>().UseSkill(Skill(local, "damage_buff"), Vector3.zero);
                Assert.True(BattleScene.Play(() => local.state.GetActive(EEntityState.DamageBuff), 1f));
                Assert.Equal(new[] { 1f, 0f }, cards.Select(card => card.fullFrame.fillAmount));
                float buffed = Damage(enemy, () => grenade.Impact(point));
                enemy.state.SetActive(EEntityState.Immune, true);
                float immune = Damage(enemy, () => grenade.Impact(point));

                // The expected values are 300 unbuffed and 450 under the buff's 1.5 factor, both
                // compared to 3 decimal places. An immune target takes none.
                Assert.Equal(300f, unbuffed, 3);
                Assert.Equal(300f * 1.5f, buffed, 3);
                Assert.Equal(0f, immune);
            }
        }

        [Fact]
        public void AGrenadeHitsOnlyTheEnemiesWithinItsRadius()
        {
            using (new ServerSandbox())
            {
                EntityModel local = StartMatch();
                var grenade = (ExplosiveGrenadeCard)Get<SkillSystem>().GetInitializedSkillUse(Skill(local, "explosive_grenade"));
                EntityModel[] enemies = Enemies(local).Take(2).ToArray();
                EntityModel ally = Characters().First(e => e.teamId == local.teamId && e != local);
                var point = new Vector3(0f, 0f, 16f);
                // Distances to the impact are 2.5 for enemy 0, 4 for enemy 1 and 1 for the ally.
                // Only enemy 0 may lose health: the ally is spared although it is closest, and 4
                // lies outside the grenade's reach.
                Place(enemies[0], point + new Vector3(2.5f, 0f, 0f));
                Place(enemies[1], point + new Vector3(-4f, 0f, 0f));
                Place(ally, point + new Vector3(0f, 0f, 1f));

                float[] hp = new[] { enemies[0], enemies[1], ally }.Select(Hp).ToArray();
                grenade.Impact(point);

                Assert.True(Hp(enemies[0]) < hp[0]);
                Assert.Equal(hp[1], Hp(enemies[1]));
                Assert.Equal(hp[2], Hp(ally));
            }
        }

        [Fact]
        public void AnObstacleTheGrenadesDestroyLeavesTheMap()
        {
            using (new ServerSandbox())
            {
                EntityModel local = StartMatch();
                var grenade = (ExplosiveGrenadeCard)Get<SkillSystem>().GetInitializedSkillUse(Skill(local, "explosive_grenade"));
                // Single fails unless the map has exactly one crate.
                ObstacleController crate = Get<BattleController>().mapController.terrainObstacles.Single(o => o.templateId == "crate");

                // Two impacts on the crate's position must destroy it, and its GameObject must
                // then be turned off within 1.
                grenade.Impact(crate.transform.position);
                grenade.Impact(crate.transform.position);

                Assert.True(BattleScene.Play(() => !crate.gameObject.activeSelf, 1f));
            }
        }

        /// <summary>
        /// A burn refused on a dead enemy first: the buff the power-up gets next starts clean.
        /// </summary>
        [Fact]
        public void ASpeedPowerUpSpeedsItsTakerUpForItsDurationOnly()
        {
            using (new ServerSandbox())
            {
                EntityModel local = StartMatch();
                EntityModel dead = Enemies(local).First();
                dead.state.SetActive(EEntityState.Dead, true);
                BuffModel burn = Get<BuffSystem>().GetOrCreateBuff(local.id, dead, 3f, EEntityState.Burned);
                // The burn gets a tick of 0.5 before AddBuff, which must refuse it because its
                // target is dead.
                burn.tick = 0.5f;
                Assert.False(Get<BuffSystem>().AddBuff(burn));
                SpeedPowerUpController powerUp = Get<PowerUpSystem>().powerUps.OfType<SpeedPowerUpController>().Single();
                float speed = local.GetStatValue(KillShowStatType.MOVE_SPEED);
                // The test waits up to 10 for the power-up's collider to be on before the player
                // is moved onto it.
                Assert.True(BattleScene.Play(() => powerUp.boxCollider.enabled, 10f));

                Place(local, powerUp.cachedTransform.position);
                Assert.True(BattleScene.Play(() => local.state.GetActive(EEntityState.MoveSpeedBuff), 1f));
                // Under the buff, speed is 1.3 times the base; for example, 5 becomes 6.5.
                Assert.Equal(speed * 1.3f, local.GetStatValue(KillShowStatType.MOVE_SPEED), 3);
                // The player is moved off the spot, so standing on it plays no part while the
                // buff's length is measured.
                Place(local, Vector3.zero);
                // The buff must last through 2.5 more and then end within 1 more. Afterwards speed
                // is back to base and the taken power-up's collider is off.
                Assert.False(BattleScene.Play(() => !local.state.GetActive(EEntityState.MoveSpeedBuff), 2.5f));
                Assert.True(BattleScene.Play(() => !local.state.GetActive(EEntityState.MoveSpeedBuff), 1f));

                Assert.Equal(speed, local.GetStatValue(KillShowStatType.MOVE_SPEED), 3);
                Assert.False(powerUp.boxCollider.enabled);
            }
        }

        [Fact]
        public void ABotTargetsTheClosestEnemyItSeesNotAHiddenOneOrAnAlly()
        {
            using (new ServerSandbox())
            {
                EntityModel local = StartMatch();
                EntityModel bot = Characters().First(e => e.teamId != local.teamId);
                EntityModel ally = Characters().First(e => e.teamId == bot.teamId && e != bot);
                EntityModel[] enemies = Characters().Where(e => e.teamId != bot.teamId).Take(3).ToArray();
                // The wall stands at (0, 1, -8), 4 wide: the enemy behind it is the closest.
                Place(bot, new Vector3(0f, 0f, -11f));
                Place(ally, new Vector3(1f, 0f, -11f));
                Place(enemies[0], new Vector3(0f, 0f, -6f));
                Place(enemies[1], new Vector3(8f, 0f, -11f));
                Place(enemies[2], new Vector3(-6f, 0f, -11f));
                // One frame passes after the moves and before the tree reads the positions.
                BattleScene.Play(() => false, BattleScene.FrameTime);

                // Distances from the bot at (0, 0, -11): the ally at 1 is skipped for being on its
                // team, and enemy 0 at 5 is hidden by the wall at z -8. Enemy 2 at 6 then beats
                // enemy 1 at 8, so enemy 2 is the target.
                var target = new SharedEntityController();
                var tree = bot.controller.GetComponent<BehaviorTree>();
                // The tree runs only this task, once, and the task writes its pick into target.
                tree.RootTask = new GetClosestEnemyInSight { targetEntity = target };
                tree.EnableBehavior();
                tree.Tick();

                Assert.Same(enemies[2].controller, target.Value);
            }
        }

        [Fact]
        public void ThePreviewSwapsTheLocalCharacterInPlaceAndTogglesAPlayingAction()
        {
            using (new ServerSandbox())
            {
                EntityModel local = StartMatch();
                var menus = Object.FindObjectOfType<zaltanix.ui.MenuProvider>();
                var input = Get<InputSystem>();
                CharacterModel before = input.localCharacter.model;
                MeshController oldMesh = local.controller.meshController;
                var preview = menus.GetMenuNow<PreviewPopup>("PreviewPopup");
                var cell = Prefabs.Build<PreviewCellView>("Cell");
                cell.SetCharacterStaticModel(Get<GameStaticModel>().characters["echo"]);

                // Clicking a cell that holds the echo template replaces the local character's
                // model. The character keeps its id and its entity, and the new model is the one
                // CharacterSystem returns for that id.
                preview.OnCharacterPreviewCellViewClick(cell);

                CharacterModel after = input.localCharacter.model;
                Assert.Equal("echo", after.TemplateId);
                Assert.Equal(before.id, after.id);
                Assert.Same(after, Get<CharacterSystem>().GetModel(before.id));
                Assert.Same(local, after.entityModel);
                AttackModel attack = input.localCharacterAttackModel;
                // The weapon stays the first skill, and the clip is refilled to the weapon's
                // Resource stat.
                Assert.Same(local.skillModels[0], attack.weaponSkill);
                Assert.Equal(attack.weaponSkill.GetStatValue(ESkillStat.Resource), attack.ammoLeft.Value);
                // The battle takes the arsenal's first two cards.
                Assert.Equal(before.arsenalCards.Take(2).Select(card => card.templateId), local.skillModels.Skip(3).Select(skill => skill.templateId));
                // A new mesh is built and the old one is turned off. The animation starts idle and
                // takes its weapon action from the new mesh's second action.
                MeshController newMesh = local.controller.meshController;
                Assert.NotSame(oldMesh, newMesh);
                Assert.False(oldMesh.gameObject.activeSelf);
                AnimationModel animation = local.controller.entityReferences.animationController.model;
                Assert.Equal(ActionModel.eType.Idle, animation.mainActionModel.type);
                Assert.Same(newMesh.meshActionController.actions[1], animation.GetActionByType(ActionModel.eType.Weapon));

                // An action that plays is taken off; one that doesn't plays as the main action.
                animation.controller.PlayAction(ActionModel.eType.Stunned);
                cell.SetActionType(ActionModel.eType.Stunned);
                preview.OnActionPreviewCellViewClick(cell);
                Assert.DoesNotContain(animation.GetActionByType(ActionModel.eType.Stunned), animation.activeActionModels);
                cell.SetActionType(ActionModel.eType.Weapon);
                preview.OnActionPreviewCellViewClick(cell);
                Assert.Equal(ActionModel.eType.Weapon, animation.mainActionModel.type);
            }
        }

        /// <summary>
        /// This is the SceneContext on the same GameObject as BattleInstaller. It is looked up
        /// again on every use, so it always follows the scene the current test started.
        /// </summary>
        private static DiContainer Container
        {
            get { return Object.FindObjectOfType<BattleInstaller>().GetComponent<SceneContext>().Container; }
        }

        private static T Get<T>()
        {
            return Container.Resolve<T>();
        }

        /// <summary>
        /// Plays up to the match's start, with the player taking these cards; then the bots' AI is
        /// off and the player stands still. Returns the player's character.
        /// </summary>
        private static EntityModel StartMatch(params string[] arsenal)
        {
            BattlePlayer player = BattleScene.Start();
            // Fighting is switched off before any frame is played, so the player never acts before
            // the match starts.
            player.fights = false;
            // An empty arsenal leaves the character's own cards unchanged.
            if (arsenal.Length > 0)
            {
                // The cards the character the player picks takes to the battle.
                var data = ProjectContext.Instance.Container.Resolve<GameDynamicModel>("localplayer");
                ((CharacterDynamicModel)data.GetCharacter("blaze")).arsenal = arsenal.ToList();
            }
            Assert.True(BattleScene.Play(() => player.isMatchStarted, 30f));
            Get<AISystem>().DisableAll();
            return Get<InputSystem>().localCharacter.entityController.model;
        }

        private static IEnumerable<EntityModel> Characters()
        {
            // Only entities of type CHARACTER count; other entities in the model manager are left
            // out.
            return Get<EntitySystem>().modelManager.models.Where(e => e.type == eEntityType.CHARACTER);
        }

        private static IEnumerable<EntityModel> Enemies(EntityModel of)
        {
            return Characters().Where(e => e.teamId != of.teamId);
        }

        private static SkillModel Skill(EntityModel entity, string templateId)
        {
            // Null skill slots are skipped, and First throws when the entity has no skill with
            // that template.
            return entity.skillModels.First(skill => skill != null && skill.templateId == templateId);
        }

        private static void Place(EntityModel entity, Vector3 position)
        {
            // The root transform is moved directly, without going through movement or collision.
            entity.controller.rootTransform.position = position;
        }

        private static float Hp(EntityModel entity)
        {
            return entity.controller.entityReferences.healthController.model.currentHpStat.GetCurrentValue();
        }

        private static float Damage(EntityModel entity, System.Action hit)
        {
            // The result is the health lost to the hit; for example, 1000 before and 700 after
            // gives 300. It is 0 when nothing lands.
            float before = Hp(entity);
            hit();
            return before - Hp(entity);
        }
    }
}
