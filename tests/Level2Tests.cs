/*
 * Plays Level 2 through scripted input and checks its title, the gray mask's colour easing and
 * object swaps, falling, gravity walls and their limits, death and respawn, and leaving the level.
 * Each test starts in a fresh Level 2 set up by the constructor, drives the player with Run
 * commands such as hold, press, aim and wait, and then asserts on scene objects, the player's
 * gravity vector and its rigidbody. WaitFor polls a condition between one-frame waits so a test
 * can tolerate some spread in timing.
 */
using System;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Xunit;

namespace Tests
{
    public class Level2Tests : GameTest
    {
        /// <summary>
        /// Resting gravity the player must return to; tests compare it exactly with Assert.Equal,
        /// so every component must match.
        /// </summary>
        private static readonly Vector3 Down = new Vector3(0f, -9.81f, 0f);

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a freshly entered
        /// Level 2.
        /// </summary>
        public Level2Tests() => EnterLevel(2);

        /// <summary>
        /// Read on every access, so each use sees the rigidbody's current velocity.
        /// </summary>
        private static Vector3 Velocity => Player.GetComponent<Rigidbody>().velocity;

        /// <summary>
        /// Runs frames until the condition holds, for at most the given seconds; true when it held.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, float seconds)
        {
            // Each pass waits about one frame at 60 per second: for example, 1.5 seconds gives 90
            // passes, plus the final check after the loop.
            for (int frame = 0; frame < seconds * 60f; frame++)
            {
                if (condition()) return true;
                Run("wait 0.0167");
            }
            return condition();
        }

        private static void WalkOffTheFarEdge() => Run("hold Player/Move 0 1", "wait 2.5", "hold Player/Move 0 0");

        [Fact]
        public void TheLevelShowsItsTitle()
        {
            Assert.Equal("Level2", Scene);
            Assert.Equal("Level 2: Shades of Gray", Get<TMP_Text>("LevelTitle").text);
        }

        [Fact]
        public void TheGrayMaskEasesTheColourAdjustmentsAndBack()
        {
            Get<Volume>("Global Volume").profile.TryGet(out ColorAdjustments colour);

            // At 0.1 s, saturation must lie strictly between its ends, which shows the change is
            // eased rather than applied at once; after a further second it must have settled.
            Run("press MaskManager/EquipMask", "wait 0.1");
            Assert.InRange(colour.saturation.value, -99f, -1f);
            Run("wait 1");
            Assert.Equal(-100f, colour.saturation.value);
            Assert.Equal(42f, colour.contrast.value);

            Run("press MaskManager/EquipMask", "wait 1.1");
            Assert.Equal(0f, colour.saturation.value);
            Assert.Equal(0f, colour.contrast.value);
        }

        [Fact]
        public void TheMaskSwapsTheObjectSetsAndAddedObjectsFollowIt()
        {
            Assert.NotNull(Find("FakeBridge"));
            Assert.Null(Find("HiddenPath"));

            Run("press MaskManager/EquipMask");
            Assert.Null(Find("FakeBridge"));
            Assert.NotNull(Find("HiddenPath"));
            // Part2Path is created only while the mask is on, and the second press must remove it
            // along with HiddenPath.
            Run("aim Part2Switch", "press Player/Interact");
            Assert.NotNull(Find("Part2Path"));

            Run("press MaskManager/EquipMask");
            Assert.NotNull(Find("FakeBridge"));
            Assert.Null(Find("HiddenPath"));
            Assert.Null(Find("Part2Path"));
        }

        [Fact]
        public void OffTheEdgeThePlayerFallsFasterAndFaster()
        {
            Run("hold Player/Move 0 1", "wait 1.4", "hold Player/Move 0 0");
            // Walking forward for 1.4 s carries the player off the edge; a downward speed over 1
            // is taken as the start of the fall.
            Assert.True(WaitFor(() => Velocity.y < -1f, 1f));

            float before = Velocity.y;
            Run("wait 0.3");
            // Worked case: a speed of −2 must become about −2 − 2.943 = −4.943 after 0.3 s, within
            // 0.3 either way.
            Near(before - 9.81f * 0.3f, Velocity.y, 0.3f);
        }

        [Fact]
        public void AGravityWallTakesThePlayerUpToTheResetStrip()
        {
            Run("hold Player/Move 1 0");
            Assert.True(WaitFor(() => Player.GravityVector.x > 9f, 1.5f));
            Near(9.81f, Player.GravityVector.magnitude);
            Run("hold Player/Move 0 0", "wait 1");
            // Gravity points along +x here, so the player's up must face −x to within 5 degrees.
            Assert.True(Vector3.Angle(Player.transform.up, -Vector3.right) < 5f);

            Run("hold Player/Move 1 0");
            // Walking on along the wall must bring gravity back to Down while the player is still
            // above y = 2; standing for 2 s must then settle it at y ≈ 1.
            Assert.True(WaitFor(() => Player.GravityVector == Down, 2f));
            Assert.True(Player.transform.position.y > 2f);
            Run("hold Player/Move 0 0", "wait 2");
            Near(1f, Player.transform.position.y);
            Assert.Equal(Down, Player.GravityVector);
        }

        [Fact]
        public void AFieldOfZeroMagnitudeOrTooFarAwayLeavesGravityAlone()
        {
            var wall = Get<GravitySurfaceField>("GravityWall");
            var switcher = Player.GetComponent<GravityAxisSwitcher>();

            // With signedMagnitude at 0, walking into the wall for 1.5 s must leave gravity
            // unchanged.
            Scenes.Set(wall, "signedMagnitude", 0f);
            Run("hold Player/Move 1 0", "wait 1.5");
            Assert.Equal(Down, Player.GravityVector);

            Scenes.Set(wall, "signedMagnitude", 9.81f);
            // With the magnitude restored but detachDistance at 0.2, gravity must still stay at
            // Down.
            Scenes.Set(switcher, "detachDistance", 0.2f);
            Run("wait 0.5");
            Assert.Equal(Down, Player.GravityVector);

        }

        [Fact]
        public void TheSwitchCooldownHoldsTheWallWhenTheResetStripIsTouchedSoon()
        {
            // With a 100 s cooldown, 4 s of walking must still end with the wall's gravity along
            // +x.
            Scenes.Set(Player.GetComponent<GravityAxisSwitcher>(), "switchCooldown", 100f);

            Run("hold Player/Move 1 0", "wait 4");

            Assert.True(Player.GravityVector.x > 9f);
        }

        [Fact]
        public void DyingRespawnsAtTheLastCheckpoint()
        {
            WalkOffTheFarEdge();
            Assert.True(WaitFor(() => Find("DieText") != null, 3f));
            // The first death must put the player at (0, 1, 0), with gravity and velocity fully
            // reset.
            Assert.Equal(new Vector3(0f, 1f, 0f), Player.transform.position);
            Assert.Equal(Down, Player.GravityVector);
            Assert.Equal(Vector3.zero, Velocity);

            // After walking back for 1 s, a second fall must respawn the player exactly at
            // Checkpoint; the test waits for z to drop below −1 before comparing.
            Run("hold Player/Move 0 -1", "wait 1", "hold Player/Move 0 0", "wait 0.5");
            WalkOffTheFarEdge();
            Assert.True(WaitFor(() => Player.transform.position.z < -1f, 3f));
            Assert.Equal(Find("Checkpoint").transform.position, Player.transform.position);
        }

        [Fact]
        public void DyingOnTheWallClearsTheField()
        {
            Run("hold Player/Move 1 0");
            Assert.True(WaitFor(() => Player.GravityVector.x > 9f, 1.5f));
            Run("hold Player/Move 0 0");

            // Death is triggered directly while wall gravity is active, so the reset of the field
            // is checked apart from any fall.
            Get<DieManager>("DieManager").OnPlayerDie();
            Run("wait 1");

            Assert.Equal(Down, Player.GravityVector);
            Near(1f, Player.transform.position.y);
        }

        [Fact]
        public void TheExitCompletesTheLevelAndQuitFailsIt()
        {
            // This run's session is kept in a local before the level ends; after EnterLevel(2),
            // the new session is read separately.
            GameData.GameSession completed = GameData.gameSession;
            Run("hold Player/Move -1 0", "wait 1.5", "hold Player/Move 0 0");
            Assert.Equal("Lobby", Scene);
            Assert.True(completed.LevelCompleted);

            EnterLevel(2);
            GameData.GameSession failed = GameData.gameSession;
            Run("press UI/Return", "click Quit");
            Assert.Equal("Lobby", Scene);
            Assert.False(failed.LevelCompleted);
            // Quitting through the Return menu must also leave timeScale back at 1.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void ColliderEventsIgnoreAnotherTag()
        {
            Player.gameObject.tag = "Untagged";

            Run("hold Player/Move -1 0", "wait 1.5", "hold Player/Move 0 0");

            Assert.Equal("Level2", Scene);
        }
    }
}
