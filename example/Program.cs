using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host's part, which Unity plays for the game: builds the scene and runs its frames until
    /// the game exits or the run time is over (as a player closes the window). Nothing is drawn:
    /// every few seconds, and at the end, it prints the texts of the active UI objects.
    /// Usage: Example.exe loginHost:port appHost:port loginName characterNumber runSeconds
    /// </summary>
    internal static class Program
    {
        private const float FrameSeconds = 0.05f;
        private const float PrintSeconds = 3f;

        private static int Main(string[] args)
        {
            if (args.Length != 5)
            {
                Console.WriteLine("Usage: Example.exe loginHost:port appHost:port loginName characterNumber runSeconds");
                return 2;
            }
            var screen = GameScene.Build(args[0], args[1], args[2], int.Parse(args[3]));
            var runTime = Stopwatch.StartNew();
            var nextPrint = PrintSeconds;
            while (!Application.IsQuitRequested && runTime.Elapsed.TotalSeconds < double.Parse(args[4]))
            {
                EngineLoop.RunFrame(FrameSeconds);
                if (Time.time >= nextPrint)
                {
                    nextPrint += PrintSeconds;
                    Print(screen);
                }
                Thread.Sleep((int)(FrameSeconds * 1000));
            }
            var exited = Application.IsQuitRequested;
            if (!exited)
            {
                MainObjectScript.Exit();
            }
            Print(screen);
            Console.WriteLine(exited ? "== the game exited ==" : "== the run time is over ==");
            Environment.Exit(0);
            return 0;
        }

        /// <summary>
        /// The stand-in for drawing: each active view with the texts it shows.
        /// </summary>
        private static void Print(GameObject screen)
        {
            var output = new StringBuilder();
            output.AppendLine("== screen at " + Time.time.ToString("0.0") + " s, " + MainController.GameState + " ==");
            foreach (Transform view in Enumerable.Range(0, screen.transform.childCount).Select(screen.transform.GetChild))
            {
                if (!view.gameObject.activeInHierarchy)
                {
                    continue;
                }
                var texts = view.GetComponentsInChildren<Text>().Select(t => t.text)
                    .Concat(view.GetComponentsInChildren<InputField>().Select(f => f.text))
                    .Where(t => !string.IsNullOrEmpty(t)).Select(t => t.Replace("\n", " / "));
                output.AppendLine("[" + view.name + "] " + string.Join(" | ", texts));
            }
            Console.Write(output);
        }
    }
}
