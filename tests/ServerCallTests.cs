/*
 * Each test opens a ServerSandbox first and only then builds the project, so the container and the
 * call engine come up against the sandbox's server URL. Calls come from the container's
 * CallFactory and are sent through Send. Send's two callbacks store the reply in _succeeded or
 * _failed, and Ended watches those two fields. The message bus events the tests count are
 * collected in _events. Loop.RunUntil pumps the program until a condition holds or a time in
 * seconds runs out, and the tests assert on its result.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;
using Xunit;
using Zaltanix.Host;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zaltanix.Server.Engine.Events;
using zaltanix;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using zaltanix.kernel;
using Zenject;

namespace Zaltanix.Tests
{
    /// <summary>
    /// Calls made through the project's CallFactory and call engine, in the host's project
    /// context, against a server stand-in.
    /// </summary>
    public class ServerCallTests
    {
        /// <summary>
        /// Set by BuildProject inside each test's sandbox; xUnit makes a new instance per test, so
        /// these fields never carry over.
        /// </summary>
        private DiContainer _container;
        /// <summary>
        /// Only the four event types subscribed in BuildProject land here, in the order the bus
        /// raises them.
        /// </summary>
        private readonly List<IMessageBusEvent> _events = new List<IMessageBusEvent>();
        private CallBase _succeeded;
        private CallBase _failed;

        private void BuildProject()
        {
            // Must run after the sandbox is constructed, since the sandbox has already set the
            // server URL and reset the player loop the project scene starts in.
            _container = Scenes.Project().Container;
            var bus = _container.Resolve<IMessageBusGlobalSubscriber>();
            bus.Subscribe<CallStartedEvent>(_events.Add);
            bus.Subscribe<CallClientErrorEvent>(_events.Add);
            bus.Subscribe<OnCallMaintenanceError>(_events.Add);
            bus.Subscribe<OnCallAnotherDeviceError>(_events.Add);
        }

        private void Send(CallBase call)
        {
            // The reply handed to either callback is compared with the sent call by Assert.Same,
            // so the tests expect the call object itself back.
            call.Call(reply => _succeeded = reply, reply => _failed = reply);
        }

        private bool Ended()
        {
            return _succeeded != null || _failed != null;
        }

        private int Count<T>()
        {
            // Matches by `is`, so subclasses of T are counted too.
            return _events.FindAll(e => e is T).Count;
        }

        [Fact]
        public void EchoCallComesBackWithItsVoice()
        {
            using (new ServerSandbox())
            {
                BuildProject();
                var echo = _container.Resolve<CallFactory>().Create<CallEcho>();
                echo.voice = "hello, server";
                Send(echo);

                Assert.True(Loop.RunUntil(Ended, 10f));
                Assert.Same(echo, _succeeded);
                Assert.Equal("hello, server", echo.message);
                Assert.Equal((int)CallBase.eResult.RESULT_OK, echo.result);
            }
        }

        [Fact]
        public void MaintenanceRaisesItsEventAndFailsTheCall()
        {
            using (var sandbox = new ServerSandbox())
            {
                // Set before BuildProject so the very first call already meets a server in
                // maintenance.
                sandbox.Server.State.Maintenance = true;
                BuildProject();
                Send(_container.Resolve<CallFactory>().Create<CallEcho>());

                Assert.True(Loop.RunUntil(Ended, 10f));
                Assert.NotNull(_failed);
                Assert.Equal(ErrorCodes.ServerUnderMaintenance, _failed.errorCode);
                Assert.Equal(1, Count<OnCallMaintenanceError>());
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ALoginOnAnotherDeviceEndsThisDevicesSession(bool blockCallOnInvalidSession)
        {
            using (var sandbox = new ServerSandbox())
            {
                BuildProject();
                // Changed before Register, so every call in this test runs under the chosen
                // setting.
                _container.Resolve<KernelSettings>().BlockCallOnInvalidSession = blockCallOnInvalidSession;
                bool registered = false;
                // The login below reads id_user and user_password from PlayerPrefs, which this
                // test expects the registration to have filled.
                _container.Resolve<CallUserController>().Register(() => registered = true, (result, error) => { }, null);
                Assert.True(Loop.RunUntil(() => registered, 10f));

                // Logging the same user in with another device value ends this device's session on
                // the server, so the token update below is answered with
                // ResultSessionAnotherDevice.
                sandbox.Post("User/Login", new NameValueCollection
                {
                    { "id_user", PlayerPrefs.GetString("user_id") },
                    { "password", PlayerPrefs.GetString("user_password") },
                    { "device", "another device" }
                });
                var token = _container.Resolve<CallFactory>().Create<CallUserUpdateToken>();
                token.token = "token";
                Send(token);

                Assert.True(Loop.RunUntil(() => Count<OnCallAnotherDeviceError>() == 1, 10f));
                // A condition that never holds just lets 0.3 seconds of frames run, so any late
                // callback would have arrived before the checks.
                Loop.RunUntil(() => false, 0.3f);
                Assert.Equal(ErrorCodes.ResultSessionAnotherDevice, token.errorCode);
                Assert.Null(_succeeded);
                // With blocking on, the failure callback must not get the token (expected false);
                // with it off, it must (expected true).
                Assert.Equal(!blockCallOnInvalidSession, _failed == token);
            }
        }

        [Fact]
        public void AFailedSendIsTriedAgain()
        {
            using (var sandbox = new ServerSandbox(startServer: false))
            {
                BuildProject();
                _container.Resolve<CoreServerSettings>().retryDelaySeconds = 0.5f;
                var echo = _container.Resolve<CallFactory>().Create<CallEcho>();
                echo.voice = "again";
                Send(echo);

                // No server is listening yet, so the first attempt raises one client error; the
                // server is then started on the port the sandbox reserved.
                Assert.True(Loop.RunUntil(() => Count<CallClientErrorEvent>() == 1, 10f));
                sandbox.StartServer();

                Assert.True(Loop.RunUntil(Ended, 10f));
                Assert.Same(echo, _succeeded);
                Assert.Equal("again", echo.message);
                // One start for the failed attempt and one for the retry that succeeds.
                Assert.Equal(2, Count<CallStartedEvent>());
            }
        }

        [Fact]
        public void ACallWithoutAnswerFailsWhenItsTriesRunOut()
        {
            using (new ServerSandbox(startServer: false))
            {
                BuildProject();
                var settings = _container.Resolve<CoreServerSettings>();
                // A short delay lets every try run out well inside the 10 second wait.
                settings.retryDelaySeconds = 0.1f;
                Send(_container.Resolve<CallFactory>().Create<CallEcho>());

                Assert.True(Loop.RunUntil(Ended, 10f));
                Assert.Equal((int)CallBase.eResult.RESULT_FATAL_ERROR, _failed.result);
                Assert.Equal(ErrorCodes.ConnectionError, _failed.errorCode);
                // Each try raises exactly one CallStartedEvent, so the count equals the configured
                // number of tries.
                Assert.Equal(settings.callTries, Count<CallStartedEvent>());
            }
        }
    }
}
