/*
 * Plays level 1 through commands and checks what follows: title and panels, movement and look, the
 * two-dimensional mask's view and orientations, the door's pin pad, pausing, the reward that leads
 * back to the lobby, and printed gizmo lines. Every test starts inside Level1 after entering
 * through door 1.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class Level1Tests : GameTest
    {
        public Level1Tests() => EnterLevel(1);

        private static Camera Camera => Camera.main;

        [Fact]
        public void TheLevelShowsItsTitleAndThe3DPanel()
        {
            Assert.Equal("Level1", Scene);
            Assert.Equal("Level 1: Flatland", Get<TMP_Text>("LevelTitle").text);
            Assert.NotNull(Find("3DPanel"));
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        }

        [Fact]
        public void ThePlayerWalksStrafesTurnsAndLooks()
        {
            // Forward input for 1 s settles at speed 3.5 along z; from z 0 the player covers 2.5
            // to 3.5, the range leaving room for the speed-up.
            Run("hold Player/Move 0 1", "wait 1");
            Near(3.5f, Player.GetComponent<Rigidbody>().velocity.z, 0.05f);
            Assert.InRange(Player.transform.position.z, 2.5f, 3.5f);
            Run("hold Player/Move 0 0", "wait 1");
            Near(0f, Player.GetComponent<Rigidbody>().velocity.magnitude);

            // Strafing runs at 85% of forward speed: -3.5 × 0.85 = -2.975 along x.
            Run("hold Player/Move -1 0", "wait 1");
            Near(-3.5f * 0.85f, Player.GetComponent<Rigidbody>().velocity.x, 0.05f);
            // A look input of 30 held for 1 s adds about 30 degrees of yaw, while the body's up
            // axis stays level with world up.
            Run("hold Player/Move 0 0", "hold Player/Look 30 0", "wait 1");
            float yaw = Player.transform.rotation.eulerAngles.y;
            Assert.InRange(yaw, 27f, 31f);
            Near(0f, Vector3.Angle(Player.transform.up, Vector3.up));

            // 300 for 2 s is far past any pitch limit; the camera stops at -85 degrees, which
            // eulerAngles wraps to 360 - 85 = 275.
            Run("hold Player/Look 0 300", "wait 2", "hold Player/Look 0 0");
            Near(360f - 85f, Camera.transform.localRotation.eulerAngles.x, 0.1f);
        }

        [Fact]
        public void StandingOnTheFloorThePlayerNeitherSinksNorDrifts()
        {
            Run("wait 3");

            Near(1f, Player.transform.position.y);
            Near(0f, Player.transform.position.x);
            Near(0f, Player.transform.position.z);
            Near(0f, Player.GetComponent<Rigidbody>().velocity.magnitude);
        }

        [Fact]
        public void TheTwoDimensionalMaskFlattensTheViewAndGivesTheFacingBack()
        {
            // Turn about 30 degrees and let it settle, then keep that facing to compare after the
            // mask comes off.
            Run("hold Player/Look 30 0", "wait 1", "hold Player/Look 0 0", "wait 0.5");
            Quaternion facing = Player.transform.rotation;

            // The mask gives an orthographic view with the camera pitched 90 degrees, shows the
            // body mesh and removes the 3D panel and roof tile.
            Run("press MaskManager/EquipMask");
            Assert.True(Camera.orthographic);
            Near(90f, Camera.transform.localRotation.eulerAngles.x);
            Assert.Null(Find("3DPanel"));
            Assert.True(Get<MeshRenderer>("Body").enabled);
            Assert.Null(Find("RoofTile"));

            // The orientation chosen decides which planks exist: from the front both do, after
            // Right and then Top, Plank1 does not.
            Run("press 2DMask/FrontOrientation");
            Near(0f, Player.transform.rotation.eulerAngles.y);
            Near(1f, Find("Plank1").transform.localPosition.y);
            Assert.NotNull(Find("Plank2"));
            Run("press 2DMask/RightOrientation", "press 2DMask/TopOrientation");
            Assert.Null(Find("Plank1"));

            // Taking the mask off restores perspective, hides the body and keeps Plank1 gone;
            // though Front set the yaw to 0, the saved facing comes back.
            Run("press MaskManager/EquipMask");
            Assert.False(Camera.orthographic);
            Assert.False(Get<MeshRenderer>("Body").enabled);
            Assert.NotNull(Find("3DPanel"));
            Assert.Null(Find("Plank1"));
            Near(0f, Vector3.Angle(facing * Vector3.forward, Player.transform.forward), 0.5f);
        }

        [Fact]
        public void OrientationHandlersStayOneCopyAndGoWithTheMask()
        {
            int updates = 0;
            TwoDimensionalMask.Instance.OnMaskUpdated += () => updates++;

            // Switching orientations three times first means a handler added once per switch would
            // fire more than once on the next press.
            Run("press MaskManager/EquipMask", "press 2DMask/TopOrientation", "press 2DMask/RightOrientation", "press 2DMask/TopOrientation");
            updates = 0;
            Run("press 2DMask/FrontOrientation");
            Assert.Equal(1, updates);

            // Once the mask is off, orientation presses must raise no event and change neither
            // camera nor facing; this Quaternion equality is exact, with no tolerance.
            Run("press 2DMask/FrontOrientation", "press 2DMask/RightOrientation", "press MaskManager/EquipMask");
            Quaternion facing = Player.transform.rotation;
            updates = 0;
            Run("press 2DMask/RightOrientation", "press 2DMask/FrontOrientation", "press 2DMask/TopOrientation");
            Assert.Equal(0, updates);
            Assert.False(Camera.orthographic);
            Assert.Equal(facing, Player.transform.rotation);
        }

        [Fact]
        public void TheRightPinOpensTheDoor()
        {
            // Aiming at an interactable key turns the crosshair to Highlighted; interacting enters
            // the key's digit.
            Run("aim Key1", "press Player/Interact");
            Assert.Equal("1", Get<TMP_Text>("PinDisplay").text);
            Assert.Equal(Highlighted, Get<Image>("Aim").color);

            foreach (string key in new[] { "Key7", "Key6", "Key4" }) Run($"aim {key}", "press Player/Interact");

            Assert.Null(Find("Door"));
            Assert.Contains("Correct Pin Code Entered!", Output.ToString());
        }

        [Fact]
        public void AWrongPinShowsAnErrorAndEntryStartsAgain()
        {
            // Four wrong digits show Err! and keep the door; the next key begins a new entry with
            // its digit only.
            foreach (string key in new[] { "Key1", "Key2", "Key3", "Key4" }) Run($"aim {key}", "press Player/Interact");
            Assert.Equal("Err!", Get<TMP_Text>("PinDisplay").text);
            Assert.NotNull(Find("Door"));

            Run("aim Key5", "press Player/Interact");
            Assert.Equal("5", Get<TMP_Text>("PinDisplay").text);
        }

        [Fact]
        public void AimingAtSomethingNotInteractableDetectsNothing()
        {
            Run("aim Key1", "aim Wall");
            Assert.Equal(Default, Get<Image>("Aim").color);

            Run("press Player/Interact");
            Assert.Equal("", Get<TMP_Text>("PinDisplay").text);
        }

        [Fact]
        public void ReturnPausesAndResumeOrQuitEndsThePause()
        {
            int opened = GameData.openLevels.Count;
            // Time scale 0 freezes play, so holding move for 0.5 s leaves the player at z 0.
            Run("press UI/Return", "hold Player/Move 0 1", "wait 0.5");
            Assert.Equal(0f, Time.timeScale);
            Assert.NotNull(Find("StopMenu"));
            Assert.True(Cursor.visible);
            Near(0f, Player.transform.position.z);

            Run("click Resume");
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Find("StopMenu"));
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

            Run("press UI/Return", "click Quit");
            Assert.Equal("Lobby", Scene);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(opened, GameData.openLevels.Count);
        }

        [Fact]
        public void ReturnTwiceTogglesThePauseOffAgain()
        {
            Run("press UI/Return", "press UI/Return");

            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Find("StopMenu"));
            Assert.False(Cursor.visible);
        }

        [Fact]
        public void TheRewardCompletesTheLevelIntoAWorkingLobby()
        {
            Vector3 start = Find("Reward").transform.position;
            Quaternion turn = Find("Reward").transform.rotation;
            Run("wait 0.5");
            Assert.NotEqual(turn, Find("Reward").transform.rotation);
            Assert.InRange(Find("Reward").transform.position.y, start.y - 0.6f, start.y + 0.6f);

            // Collecting it loads the lobby, opens level 2 and leaves exactly one GameData and one
            // InputActionsManager; a new Play then gives an enabled player.
            Run("aim Reward", "press Player/Interact");

            Assert.Equal("Lobby", Scene);
            Assert.Contains(2, GameData.openLevels);
            Assert.Single(Object.FindObjectsOfType<GameData>());
            Assert.Single(Object.FindObjectsOfType<InputActionsManager>());
            Run("click Play", "wait 2.5");
            Assert.True(Player.enabled);
        }

        [Fact]
        public void GizmosDrawTheTriangleAndItsFaceAxes()
        {
            // Only output lines starting "Gizmo line" count: six segments, three sharing one
            // colour, the first from (0, 0, -3) to (1, 0, -3), the fifth 0.3 long along z at
            // (0.33, 0.33).
            Run("gizmos Gizmo");

            string[] lines = Output.ToString().Split('\n').Where(l => l.StartsWith("Gizmo line")).ToArray();
            Assert.Equal(6, lines.Length);
            Assert.Equal(3, lines.Count(l => l.Contains("RGBA(0.2, 0.9, 1, 0.8)")));
            Assert.Contains("Gizmo line (0, 0, -3) -> (1, 0, -3)", lines[0]);
            Assert.Matches(new Regex(@"\(0\.33, 0\.33, -3\.15\) -> \(0\.33, 0\.33, -2\.85\) RGBA\(0\.2, 1, 0\.2, 0\.9\)"), lines[4]);
        }
    }
}
