/*
 * Boots the game against a sandboxed server and checks that each task left in the scene finished.
 * It then checks that the task manager's integration scene yields exactly its two named tests, all
 * passing.
 */
using System.Linq;
using Xunit;
using Zaltanix.Host;

namespace Zaltanix.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootRunsItsTasksToCompletion()
        {
            using (new ServerSandbox())
            {
                var boot = Scenes.Boot();

                Assert.True(Loop.RunUntil(() => boot.bootCompleted, 10f));
                Assert.All(UnityEngine.Object.FindObjectsOfType<zaltanix.taskmanager.Task>(), task => Assert.True(task.completed, task.name));
            }
        }

        [Fact]
        public void TaskManagerIntegrationTestsPassInTheirScene()
        {
            var results = IntegrationTestRunner.Run("TestTasks");

            // Names are sorted first, so the runner's order doesn't matter.
            Assert.Equal(new[] { "TestTaskManager", "TestTaskManagerCacheable" }, results.Select(r => r.TestName).OrderBy(n => n));
            Assert.All(results, r => Assert.True(r.Passed, r.ToString()));
        }
    }
}
