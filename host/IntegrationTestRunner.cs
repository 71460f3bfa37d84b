using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Zaltanix.Host
{
    /// <summary>
    /// Plays Unity Test Tools' runner: each test class is put into a freshly built copy of its
    /// DynamicTest scene, and the frames run until it passes, fails or times out.
    /// </summary>
    public static class IntegrationTestRunner
    {
        private const float DefaultTimeout = 5f;

        public class Result
        {
            public string TestName;
            public bool Passed;
            public string Message;

            public override string ToString()
            {
                // For example "FAIL TestCallCreate: timed out"; a null message adds no colon.
                return (Passed ? "PASS " : "FAIL ") + TestName + (Message == null ? "" : ": " + Message);
            }
        }

        public static List<Result> Run(string name)
        {
            // Only types in the assembly of zaltanix.taskmanager.Task are searched. A type matches
            // by its scene or by its own name, so naming a scene runs every test placed in it.
            var tests = typeof(zaltanix.taskmanager.Task).Assembly.GetTypes()
                .Select(type => new { type, scene = SceneOf(type) })
                .Where(test => test.scene != null && (test.scene == name || test.type.Name == name))
                .ToList();
            // An unknown name still yields one result, failed because Passed defaults to false, so
            // callers never get an empty list.
            if (tests.Count == 0)
            {
                return new List<Result> { new Result { TestName = name, Message = "no such integration test" } };
            }
            WarmUp.Once();
            return tests.Select(test => RunOne(test.type, test.scene)).ToList();
        }

        /// <summary>
        /// The first commit's integration tests that name no DynamicTest scene, with the scene
        /// they were placed in.
        /// </summary>
        private static readonly Dictionary<string, string> PlacedTests = new Dictionary<string, string>
        {
            { "TestCallCreate", "TestWebEngine" },
        };

        private static string SceneOf(Type type)
        {
            var attribute = (IntegrationTest.DynamicTestAttribute)Attribute.GetCustomAttribute(type, typeof(IntegrationTest.DynamicTestAttribute));
            string placed;
            // A DynamicTest attribute wins over PlacedTests, whose keys are compared with the
            // type's full name; null means the type is no integration test.
            return attribute != null ? attribute.SceneName : PlacedTests.TryGetValue(type.FullName, out placed) ? placed : null;
        }

        private static Result RunOne(Type testType, string sceneName)
        {
            var result = new Result { TestName = testType.Name };
            PlayerLoop.Reset();
            IntegrationTest.Begin();

            Action build;
            if (!Scenes.TestScenes.TryGetValue(sceneName, out build))
            {
                result.Message = "the host has no scene " + sceneName;
                return result;
            }
            build();
            new GameObject(testType.Name).AddComponent(testType);

            var timeout = (IntegrationTest.TimeoutAttribute)Attribute.GetCustomAttribute(testType, typeof(IntegrationTest.TimeoutAttribute));
            bool ended = Loop.RunUntil(() => IntegrationTest.Result != IntegrationTest.Outcome.Running,
                timeout == null ? DefaultTimeout : timeout.Timeout);

            result.Passed = IntegrationTest.Result == IntegrationTest.Outcome.Passed;
            // When the time runs out the outcome is still Running, so a timed-out test counts as
            // failed.
            result.Message = ended ? IntegrationTest.Message : "timed out";
            PlayerLoop.Reset();
            return result;
        }
    }
}
