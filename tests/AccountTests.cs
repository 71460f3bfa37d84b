using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Zaltanix.GameServer;
using Zaltanix.Host;
using zaltanix.corebase.user;
using zaltanix.taskmanager;

namespace Zaltanix.Tests
{
    /// <summary>
    /// The player's account through the boot of the host's start, against a server stand-in.
    /// </summary>
    public class AccountTests
    {
        private static void Boot()
        {
            UnityEngine.StandIn.PlayerLoop.Reset();
            ITaskManager boot = Scenes.Boot();
            Assert.True(Loop.RunUntil(() => boot.bootCompleted, 10f));
        }

        private static UserModel LocalPlayer()
        {
            return UnityEngine.Object.FindObjectOfType<UserController>().View.Model;
        }

        [Fact]
        public void TheFirstBootRegistersAndTheNextLogsIn()
        {
            using (var sandbox = new ServerSandbox())
            {
                Boot();
                Account account = sandbox.Server.State.Accounts.Values.Single();
                string firstSession = account.Session;
                Assert.Equal(account.Id, LocalPlayer().id_user);
                Assert.Equal("guest", LocalPlayer().nick.Value);
                // The push token can reach the server after the boot has completed, so the test
                // waits for it instead of reading it at once.
                Assert.True(Loop.RunUntil(() => account.PushToken != null, 10f));
                Assert.Equal("stand-in-sender:" + Environment.MachineName, account.PushToken);

                // The relaunch uses the saved credentials. It must log in to the same account, so
                // there is still one account, a new session and the same user id.
                Boot();
                Assert.Single(sandbox.Server.State.Accounts);
                Assert.NotEqual(firstSession, account.Session);
                Assert.Equal(account.Id, LocalPlayer().id_user);
            }
        }

        [Fact]
        public void ASavedPlayerTheServerDoesNotKnowIsRegisteredAnew()
        {
            using (var sandbox = new ServerSandbox())
            {
                PlayerPrefs.SetString("user_id", "999");
                PlayerPrefs.SetString("user_password", "lost");
                Boot();

                Account account = sandbox.Server.State.Accounts.Values.Single();
                Assert.Equal(account.Id, PlayerPrefs.GetString("user_id"));
                Assert.Equal(account.Password, PlayerPrefs.GetString("user_password"));
            }
        }

        [Fact]
        public void ASignedInPlayerGetsItsSocialAccountLinkedAfterLogin()
        {
            using (var sandbox = new ServerSandbox())
            {
                GooglePlayGames.StandIn.PlayGamesDevice.Account = "google-player-7";
                Boot();

                Assert.True(Loop.RunUntil(() => LocalPlayer().IsUserModelLinked, 10f));
                Account account = sandbox.Server.State.SocialLinks["google-player-7"];
                Assert.Equal(LocalPlayer().id_user, account.Id);
                Assert.Equal("GooglePlay", account.SocialNetwork);
            }
        }

        [Fact]
        public void UpdateTokenCallPassesInItsScene()
        {
            using (new ServerSandbox(sampleGame: true))
            {
                // Every result must pass and TestUpdateTokenCall must be among them. An empty
                // result list therefore fails on Contains, although Assert.All alone would pass
                // it.
                var results = IntegrationTestRunner.Run("TestWebEngine");

                Assert.All(results, r => Assert.True(r.Passed, r.ToString()));
                Assert.Contains(results, r => r.TestName == "TestUpdateTokenCall");
            }
        }
    }
}
