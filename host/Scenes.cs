using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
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
        };

        /// <summary>
        /// The boot scene: the project context with the kernel's bindings, the scene context and
        /// the task manager with the boot tasks, started once everything is injected.
        /// </summary>
        public static ITaskManager Boot()
        {
            var project = new GameObject("ProjectContext").AddComponent<ProjectContext>();
            project.Installers.Add(project.gameObject.AddComponent<KernelInstaller>());
            project.Run();

            var manager = new GameObject("TaskManager").AddComponent<TaskManager>();
            AddTask<TaskDemandToken>(manager);

            new GameObject("SceneContext").AddComponent<SceneContext>().Run();
            manager.StartTasks();
            return manager;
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
