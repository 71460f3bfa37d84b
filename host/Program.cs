using System;
using System.Threading;
using Zenject;

namespace Zaltanix.Host
{
    /// <summary>
    /// With no argument: boots the game, enters the game's scene, shows the lobby and adds the
    /// tutorial (which a new player goes through), and runs frames until standard input closes.
    /// With the name of a scene to play (Battle, Preview, Tutorial): boots and plays it. With a test name (a DynamicTest scene name
    /// or a test class name): runs those integration tests and prints each pass or fail.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 0 && Scenes.PlayScenes.ContainsKey(args[0]))
            {
                return Scenes.PlayScenes[args[0]]();
            }
            if (args.Length > 0)
            {
                bool passed = true;
                foreach (var result in IntegrationTestRunner.Run(args[0]))
                {
                    Console.WriteLine(result);
                    passed &= result.Passed;
                }
                return passed ? 0 : 1;
            }

            var boot = Scenes.Boot();
            if (!Loop.RunUntil(() => boot.bootCompleted, 60f))
            {
                Console.WriteLine("#host# boot did not complete");
                return 1;
            }
            Console.WriteLine("#host# boot completed");
            SceneContext game = LobbyScene.Enter();
            TutorialScene.Add(game);

            var input = new Thread(() => { while (Console.In.ReadLine() != null) { } });
            input.IsBackground = true;
            input.Start();
            while (input.IsAlive)
            {
                Loop.Frame();
            }
            return 0;
        }
    }
}
