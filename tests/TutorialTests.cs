/*
 * Each test starts the tutorial scene through Start, which gives the tutorial's PlayMakerFSM:
 * either the scene's own tutorial or one built from states the test supplies. Play then runs
 * frames until the FSM reaches a named state or time runs out. Progress lives in the PlayerPrefs
 * key TUTORIAL_PROGRESS, inside the sandbox's own prefs folder, so a second Start in the same
 * sandbox sees what the first one wrote. Scene objects are found with FindObjectOfType. Get
 * resolves from the scene's SceneContext, while the user model, game settings and user controller
 * come from ProjectContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;
using Zaltanix.Host;
using zaltanix.coreserver.controllers;
using zaltanix.killshow;
using zaltanix.killshow.actions;
using zaltanix.ui;
using Zenject;

namespace Zaltanix.Tests
{
    /// <summary>
    /// The tutorial through the host's tutorial scene against a server stand-in: the main
    /// tutorial of a new player and a returning one, and each family of its actions in a state
    /// machine of the test's own.
    /// </summary>
    public class TutorialTests
    {
        /// <summary>
        /// A start of the program: the earlier one's objects and room are gone, its player and
        /// PlayerPrefs stay.
        /// </summary>
        private static PlayMakerFSM Start(Action<Fsm> states = null)
        {
            // Start can run several times in one sandbox; resetting first keeps FindObjectOfType
            // from finding the earlier start's objects.
            UnityEngine.StandIn.PlayerLoop.Reset();
            // With states null the scene's own tutorial runs, as the first two tests rely on.
            KillshowTutorialController tutorial = TutorialScene.Start(states);
            Assert.NotNull(tutorial);
            return tutorial.GetComponent<PlayMakerFSM>();
        }

        /// <summary>
        /// Returns whether the condition became true in time, so Assert.False on a short wait
        /// checks that a state holds for that long.
        /// </summary>
        private static bool Play(Func<bool> until, float seconds = 30f)
        {
            return BattleScene.Play(until, seconds);
        }

        private static List<string> Steps(PlayMakerFSM fsm)
        {
            var steps = new List<string>();
            // Only states entered after this subscription are recorded, so it is taken right after
            // Start and before any Play.
            fsm.Fsm.StateEntered += state => steps.Add(state.Name);
            return steps;
        }

        [Fact]
        public void ANewPlayerPlaysThePracticeBattleUpToItsFirstLessonAndAReturningOneGoesBackToItsPart()
        {
            using (new ServerSandbox())
            {
                PlayMakerFSM fsm = Start();
                List<string> steps = Steps(fsm);
                Assert.True(Play(() => fsm.ActiveStateName == "MoveLesson"));
                Assert.Equal(new[] { "StartBattle", "HideSplash", "MoveLesson" }, steps);
                Assert.True(Get<LobbySystem>().tutorialRunning);
                Assert.NotNull(Get<InputSystem>().localCharacter);
                Assert.True(Menus.GetMenuNow<DialogTutorialPopup>("DialogTutorialPopup").isVisible);
                // Reaching MoveLesson has stored progress 2.
                Assert.Equal(2, PlayerPrefs.GetInt("TUTORIAL_PROGRESS"));

                // Left in the lobby's part: back there, a guest is asked for its nick.
                PlayerPrefs.SetInt("TUTORIAL_PROGRESS", 14);
                // The second start resumes from the stored 14 and enters the lobby's part, not the
                // practice battle.
                fsm = Start();
                steps = Steps(fsm);
                Assert.True(Play(() => fsm.ActiveStateName == "ChangeNick"));
                Assert.Equal(new[] { "Lobby", "CheckNick", "NickLesson", "ChangeNick" }, steps);
                // Reaching ChangeNick has moved the stored progress from 14 to 16.
                Assert.Equal(16, PlayerPrefs.GetInt("TUTORIAL_PROGRESS"));
            }
        }

        /// <summary>
        /// From the ultimate's lesson on the host's player plays it: the ultimate, cast, kills the
        /// wave (the tutorial stays in WaitUlti while it casts, in KillWave while a drone lives),
        /// the supply drop is walked onto, the battle ends in the lobby and the nick is chosen.
        /// </summary>
        [Fact]
        public void AfterTheMoveLessonDronesComeInAndTheUltimateOnTheWaveLeadsToTheEnd()
        {
            using (new ServerSandbox())
            {
                PlayMakerFSM fsm = Start();
                Assert.True(Play(() => fsm.ActiveStateName == "MoveLesson"));
                var input = UnityEngine.Object.FindObjectOfType<zaltanix.input.FilteredInputModule>();
                GameController game = Get<GameController>();
                // Pressing the move joystick hides the lesson's popup, and the release leaves the
                // FSM in Move.
                Assert.True(input.PointerDown(game.moveJoystick.gameObject));
                Assert.False(Menus.GetMenuNow<DialogTutorialPopup>("DialogTutorialPopup").isVisible);
                Assert.True(input.PointerUp(game.moveJoystick.gameObject));
                Assert.Equal("Move", fsm.ActiveStateName);

                // Without the character moving, the FSM stays in Move for a full second.
                Assert.False(Play(() => fsm.ActiveStateName != "Move", 1f));
                // Placing the character on the map's moveTarget ends the Move step.
                Get<InputSystem>().localCharacter.cachedTransform.position = UnityEngine.Object.FindObjectOfType<TutorialMapAssets>().moveTarget.position;
                Assert.True(Play(() => fsm.ActiveStateName == "AimLesson"));
                // The aim lesson has spawned exactly two minion entities; they are kept so they
                // can be killed below.
                EntityModel[] drones = Get<EntitySystem>().modelManager.models.Where(m => m.type == eEntityType.MINION).ToArray();
                Assert.Equal(2, drones.Length);

                Assert.True(input.PointerDown(game.aimJoystick.gameObject) && input.PointerUp(game.aimJoystick.gameObject));
                // Aiming alone does not end KillDrones; the state holds for two seconds while both
                // drones live.
                Assert.False(Play(() => fsm.ActiveStateName != "KillDrones", 2f));
                foreach (EntityModel drone in drones)
                {
                    // Once both drones are dead the FSM goes on to UltiLesson.
                    Get<HealthSystem>().RequestDieEntity(drone.id);
                }
                Assert.True(Play(() => fsm.ActiveStateName == "UltiLesson"));

                List<string> steps = Steps(fsm);
                TutorialScene.Play(fsm.GetComponent<KillshowTutorialController>());
                Assert.True(Play(() => fsm.ActiveStateName == "End", 60f));
                // Distinct removes repeated entries and keeps first-entry order, since a state
                // such as WaitUlti or KillWave can be entered more than once.
                Assert.Equal(new[] { "WaitUlti", "KillWave", "SupplyDrop", "EndBattle", "Lobby", "CheckNick", "NickLesson", "ChangeNick", "End" }, steps.Distinct());
                Assert.True(Menus.GetMenuNow<BasicMenu>("MainMenu").isVisible);
                // The guest nick has been replaced by a chosen one on the local player's model.
                Assert.NotEqual(UIUtil.GUEST_NICK, ProjectContext.Instance.Container.Resolve<zaltanix.corebase.user.UserModel>("localplayer").nick.Value);
            }
        }

        [Fact]
        public void AReturningPlayerResumesAtTheFirstStepThatTakesItsProgressAndNoneAfterTheEnd()
        {
            using (new ServerSandbox())
            {
                Action<Fsm> states = fsm =>
                {
                    // Progress 1 resumes at First (maxProgressLevel 1); progress 2 passes over
                    // First and the plain Second and resumes at Third; progress 100000 resumes
                    // nowhere and leaves no active state.
                    fsm.AddState("First", new ProgressResumeStep { maxProgressLevel = 1 });
                    fsm.AddState("Second", new HideMask());
                    fsm.AddState("Third", new ProgressResumeStep { maxProgressLevel = 100000 });
                };
                foreach (var resume in new[] { Tuple.Create(1, "First"), Tuple.Create(2, "Third"), Tuple.Create(100000, (string)null) })
                {
                    PlayerPrefs.SetInt("TUTORIAL_PROGRESS", resume.Item1);
                    PlayMakerFSM fsm = Start(states);
                    // The result is not asserted: for the 100000 case no state is ever entered and
                    // the wait simply times out after a second.
                    Play(() => fsm.ActiveStateName != null, 1f);
                    Assert.Equal(resume.Item2, fsm.ActiveStateName);
                }

                PlayerPrefs.SetInt("TUTORIAL_PROGRESS", 0);
                PlayMakerFSM disabled = Start(states);
                // Set after Start but before any frame runs; even at progress 0 the FSM then
                // enters no state.
                ProjectContext.Instance.Container.Resolve<zaltanix.corebase.GameSettings>().TUTORIAL_DISABLED = true;
                Play(() => disabled.ActiveStateName != null, 1f);
                Assert.Null(disabled.ActiveStateName);
            }
        }

        [Fact]
        public void ADialogAndAMaskShowOverTheWidgetAndHideAgain()
        {
            using (new ServerSandbox())
            {
                PlayMakerFSM fsm = Start(states =>
                {
                    // Both actions sit in one state: a dialog on the left with a happy robot face,
                    // and a mask over the movement button.
                    states.AddState("Show", new ShowDialog { dialogKey = "TUTO_MOVE", position = TYPE_SIDE_DIALOG.LEFT, face = TYPE_FACE_ROBOT.HAPPY },
                        new ShowMask { widgetToMask = TYPE_MASKED_WIDGET.MOVEMENT_BUTTON });
                    states.AddState("Hide", new HideDialog(), new HideMask());
                    states.AddTransition("Show", "Next", "Hide");
                });
                Assert.True(Play(() => fsm.ActiveStateName == "Show"));
                var dialog = Menus.GetMenuNow<DialogTutorialPopup>("DialogTutorialPopup");
                var mask = UnityEngine.Object.FindObjectOfType<TutorialMaskFilterController>();
                Assert.True(dialog.isVisible && dialog.currentWidget.isVisible);
                // The key TUTO_MOVE is shown as this English text.
                Assert.Equal("Drag the joystick on the left to move.", dialog.currentWidget.dialogText.text);
                Assert.True(mask.focusImage.enabled && mask.handSprite.enabled);

                // The state changes at once, with no frame played, as the next assertion checks.
                fsm.SendEvent("Next");
                Assert.Equal("Hide", fsm.ActiveStateName);
                Assert.False(dialog.isVisible || dialog.currentWidget.isVisible);
                Assert.False(mask.focusImage.enabled || mask.handSprite.enabled);
            }
        }

        [Fact]
        public void AWaitEndsWhenTheMenuBecomesVisible()
        {
            using (new ServerSandbox())
            {
                PlayMakerFSM fsm = Start(states =>
                {
                    states.AddState("Check", new IsMenuVisible { menuName = "LabelPopup", shouldBeVisible = true });
                    states.AddState("Wait", new WaitUntilMenuVisible { menuName = "LabelPopup", shouldBeVisible = true });
                    states.AddState("Done", new HideMask());
                    // Check sends NotAcomplished while LabelPopup is hidden, Wait finishes once it
                    // shows, and Check runs again and sends Acomplished to reach Done.
                    states.AddTransition("Check", "NotAcomplished", "Wait");
                    states.AddTransition("Wait", Fsm.FinishedEvent, "Check");
                    states.AddTransition("Check", "Acomplished", "Done");
                });
                Assert.True(Play(() => fsm.ActiveStateName == "Wait"));
                // With the popup hidden, the FSM stays in Wait for a second.
                Assert.False(Play(() => fsm.ActiveStateName != "Wait", 1f));

                Menus.GetMenuNow<LabelPopup>("LabelPopup").Show();
                Assert.True(Play(() => fsm.ActiveStateName == "Done"));
            }
        }

        [Fact]
        public void CheckNickTellsAGuestFromANamedPlayer()
        {
            using (new ServerSandbox())
            {
                PlayMakerFSM fsm = Start(states =>
                {
                    states.AddState("Check", new CheckNick());
                    states.AddState("Named", new HideMask());
                    states.AddState("Guest", new HideMask());
                    states.AddTransition("Check", "Acomplished", "Named");
                    states.AddTransition("Check", "NotAcomplished", "Guest");
                });
                // A fresh sandbox player still has the guest nick, so CheckNick sends
                // NotAcomplished.
                Assert.True(Play(() => fsm.ActiveStateName == "Guest"));

                bool changed = false;
                // The nick is changed on the server; the error callback does nothing, so a failure
                // only shows as a timeout of the wait below.
                ProjectContext.Instance.Container.Resolve<CallUserController>().ChangeNick("Zorro", () => changed = true, code => { });
                Assert.True(Loop.RunUntil(() => changed, 10f));
                // Entering Check again runs CheckNick at once, and it now sends Acomplished.
                fsm.Fsm.SetState("Check");
                Assert.Equal("Named", fsm.ActiveStateName);
            }
        }

        [Fact]
        public void FilterJoystickInputLetsOnlyTheNamedJoystickTakeInputAndItsPressGoOn()
        {
            using (new ServerSandbox())
            {
                PlayMakerFSM fsm = Start(states =>
                {
                    // Only MoveJoystick takes input with a callback; objects named in
                    // clickableWithoutCallbackObjects, here Pause, take input without moving the
                    // FSM on.
                    states.AddState("Filter", new FilterJoystickInput
                    {
                        clickableObject = "MoveJoystick", joystickHandler = TYPE_JOYSTICK_TUTORIAL.MOVEMENT,
                        clickableWithoutCallbackObjects = new FsmString[] { "Pause" }
                    });
                    states.AddState("Pressed", new HideMask());
                    states.AddTransition("Filter", "OnTouchHandled", "Pressed");
                });
                Assert.True(Play(() => fsm.ActiveStateName == "Filter"));
                var input = UnityEngine.Object.FindObjectOfType<zaltanix.input.FilteredInputModule>();
                GameController game = Get<GameController>();

                // PointerDown returns false when the filter turns the press away, here on the aim
                // joystick.
                Assert.False(input.PointerDown(game.aimJoystick.gameObject));
                // A new object named Pause is accepted, which shows the filter matches objects by
                // name.
                Assert.True(input.PointerDown(new GameObject("Pause")));
                Assert.Equal("Filter", fsm.ActiveStateName);
                Assert.True(input.PointerDown(game.moveJoystick.gameObject));
                // Pressing the named joystick sends OnTouchHandled, and the FSM moves to Pressed
                // at once.
                Assert.Equal("Pressed", fsm.ActiveStateName);
            }
        }

        private static MenuProvider Menus
        {
            // Looked up again on each use, so it always gives the provider of the current start.
            get { return UnityEngine.Object.FindObjectOfType<MenuProvider>(); }
        }

        private static T Get<T>()
        {
            // Resolves from the current start's SceneContext, not from ProjectContext.
            return UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();
        }
    }
}
