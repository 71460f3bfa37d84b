using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.engine;
using zaltanix.game;
using zaltanix.game.remotepush;
using zaltanix.kernel;
using zaltanix.taskmanager;

namespace Zaltanix.Host
{
    /// <summary>
    /// The scenes Unity would load, built in code: the objects, components and references that
    /// the scene files would hold.
    /// </summary>
    public static class Scenes
    {
        public static readonly Dictionary<string, Action> TestScenes = new Dictionary<string, Action>
        {
            { "TestTasks", TestTasks },
            { "TestWebEngine", TestWebEngine },
        };

        /// <summary>
        /// The game server's address, when not the one CoreServerSettings holds (env
        /// ZALTANIX_SERVER_URL).
        /// </summary>
        public static string ServerUrl = Environment.GetEnvironmentVariable("ZALTANIX_SERVER_URL");

        /// <summary>
        /// The boot scene: the project context with the kernel's and the server's bindings, the
        /// scene context and the task manager with the boot tasks, started once everything is
        /// injected. Sign-in comes first, so that it hears the login; the push token is asked
        /// for once the player has a session.
        /// </summary>
        public static ITaskManager Boot()
        {
            Project();

            var manager = new GameObject("TaskManager").AddComponent<TaskManager>();
            var authenticate = AddTask<TaskAuthenticate>(manager);
            var login = AddTask<TaskLogin>(manager);
            login.dependencies = new Task[] { authenticate };
            AddTask<TaskDemandToken>(manager).dependencies = new Task[] { login };

            new GameObject("SceneContext").AddComponent<SceneContext>().Run();
            manager.StartTasks();
            return manager;
        }

        /// <summary>
        /// The project context and the objects of its prefab: the settings, the call engine, the
        /// local player and the push token service.
        /// </summary>
        public static ProjectContext Project()
        {
            var project = new GameObject("ProjectContext").AddComponent<ProjectContext>();
            var server = project.gameObject.AddComponent<ServerInstaller>();
            server.serverSettings = ScriptableObject.CreateInstance<CoreServerSettings>();
            if (ServerUrl != null)
            {
                server.serverSettings.serverUrl = ServerUrl;
            }
            server.gameSettings = ScriptableObject.CreateInstance<GameSettings>();
            server.gameSettings.GOOGLE_SENDER_ID = "stand-in-sender";
            server.kernelSettings = ScriptableObject.CreateInstance<KernelSettings>();
            server.callEngine = Child(project, "WebCallEngine").AddComponent<WebCallEngine>();

            var user = Child(project, "LocalUser");
            var userController = user.AddComponent<UserController>();
            userController.InitialView = user.AddComponent<UserView>();
            server.localUserView = userController.InitialView;
            var userInstaller = project.gameObject.AddComponent<DIUserControllerInstaller>();
            userInstaller.userController = userController;

            Child(project, "PushTokenRRequestService").AddComponent<PushTokenRRequestService>();

            project.Installers.Add(project.gameObject.AddComponent<KernelInstaller>());
            project.Installers.Add(server);
            project.Installers.Add(userInstaller);
            project.Run();
            return project;
        }

        /// <summary>
        /// The project and an empty scene: the tests talk to the server through the calls.
        /// </summary>
        private static void TestWebEngine()
        {
            Project();
            new GameObject("SceneContext").AddComponent<SceneContext>().Run();
        }

        private static GameObject Child(Component parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        /// <summary>
        /// Two task managers: four TestTasks where 1 and 2 wait for 0 and 3 waits for 1 and 2;
        /// and a task that runs once beside one that runs on every boot.
        /// </summary>
        private static void TestTasks()
        {
            var manager = new GameObject("TestTaskManager").AddComponent<TaskManager>();
            var tasks = new TestTask[4];
            for (int i = 0; i < tasks.Length; i++)
            {
                tasks[i] = AddTask<TestTask>(manager);
                tasks[i].taskId = i;
            }
            tasks[1].dependencies = new Task[] { tasks[0] };
            tasks[2].dependencies = new Task[] { tasks[0] };
            tasks[3].dependencies = new Task[] { tasks[2], tasks[1] };

            var cacheable = new GameObject("TestTaskManagerCacheable").AddComponent<TaskManager>();
            AddTask<TestTaskCacheable>(cacheable);
            AddTask<TestTaskCacheableDefault>(cacheable);
        }

        private static T AddTask<T>(TaskManager manager) where T : Task
        {
            var task = new GameObject(typeof(T).Name);
            task.transform.SetParent(manager.transform);
            return task.AddComponent<T>();
        }
    }
}
