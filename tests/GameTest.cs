/*
 * Base for the game's xUnit tests: a module initializer sets HOME to a new temp folder when the
 * test assembly loads, and GameTest gives each test captured console output, command helpers and
 * lookups of scene objects by name. Parallel runs are turned off for the assembly because Console
 * output, saved data and game state are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    internal static class TestHome
    {
        /// <summary>
        /// Saved data goes to a fresh folder, never the user's own.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            string home = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
        }
    }

    /// <summary>
    /// Each test starts the game anew with no saved data and plays it through the example's commands.
    /// </summary>
    public abstract class GameTest
    {
        protected static readonly Color Default = new Color32(255, 255, 255, 255);
        protected static readonly Color Highlighted = new Color32(255, 200, 0, 255);

        protected readonly StringWriter Output = new StringWriter();

        protected GameTest()
        {
            // Redirected before the game starts, so anything printed during Start is captured in
            // Output as well.
            Console.SetOut(Output);
            Data.RemoveAll();
            Commands.Start();
        }

        protected static void Run(params string[] lines)
        {
            foreach (string line in lines) Commands.Run(line);
        }

        protected static void EnterLevel(int door) =>
            Run("click Play", "wait 2.5", $"aim Door{door}", "press Player/Interact", "wait 1.2", "aim none");

        /// <summary>
        /// Null when no object has the name; with several, the first one FindObjectsOfType returns.
        /// </summary>
        protected static GameObject Find(string name) =>
            UnityEngine.Object.FindObjectsOfType<GameObject>().FirstOrDefault(go => go.name == name);

        protected static T Get<T>(string name) => Find(name).GetComponent<T>();

        /// <summary>
        /// Single throws unless exactly one controller exists.
        /// </summary>
        protected static PlayerFPSController Player => UnityEngine.Object.FindObjectsOfType<PlayerFPSController>().Single();

        protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        protected static void Near(Vector2 expected, Vector2 actual)
        {
            Near(expected.x, actual.x);
            Near(expected.y, actual.y);
        }

        /// <summary>
        /// With the default tolerance 0.01, Near(1f, 1.008f) passes and Near(1f, 1.02f) fails.
        /// </summary>
        protected static void Near(float expected, float actual, float tolerance = 0.01f) =>
            Assert.True(Math.Abs(expected - actual) <= tolerance, $"expected {expected} ± {tolerance}, got {actual}");
    }
}
