/*
 * Drives the lobby through clicks, slider moves, aiming and key presses, and checks the main
 * menu's button motion, the sensitivity and music settings and their saving, the camera hand-over
 * between lobby and player, door interaction, and two lookup helpers that report what they could
 * not find. Button reads a menu button's anchored position, and Blending tells whether the main
 * camera is in the middle of a blend. Several tests count OnStartedToSwitchingToLobby calls to
 * show that a switch did not start.
 */
using Cinemachine;
using Example;
using Nobi.UiRoundedCorners;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LobbyTests : GameTest
    {
        /// <summary>
        /// The cast throws InvalidCastException if the named object has no RectTransform.
        /// </summary>
        private static Vector2 Button(string name) => ((RectTransform)Find(name).transform).anchoredPosition;

        private static bool Blending => Get<CinemachineBrain>("Main Camera").IsBlending;

        [Fact]
        public void MainMenuButtonsRestThenMoveToTheirSelectedPlaces()
        {
            // On the first frame, the background's bottom offset must be 1000 − 500/6 ≈ 916.67,
            // within 0.1.
            Near(1000f - 500f / 6f, ((RectTransform)Find("Background").transform).offsetMin.y, 0.1f);
            Run("wait 1");
            // At rest, the buttons stack at y = 100, 0 and −100 with x = 0.
            Near(new Vector2(0f, 100f), Button("PlayButton"));
            Near(new Vector2(0f, 0f), Button("SettingsButton"));
            Near(new Vector2(0f, -100f), Button("AboutButton"));
            float bottom = ((RectTransform)Find("Background").transform).offsetMin.y;
            Assert.InRange(bottom, 500f, 600f);
            Assert.True(Get<ImageWithIndependentRoundedCorners>("Background").r.x > 250f);

            Run("click Settings", "wait 1");
            // The selected button moves out to x = 150, and the previously selected one must
            // return to x = 0.
            Near(new Vector2(150f, 0f), Button("SettingsButton"));
            Run("click Play", "wait 1");
            Near(new Vector2(150f, 100f), Button("PlayButton"));
            Near(new Vector2(0f, 0f), Button("SettingsButton"));
            Run("click About", "wait 1");
            Near(new Vector2(150f, -100f), Button("AboutButton"));
            Near(new Vector2(0f, 0f), Button("SettingsButton"));
            Run("click Back", "wait 1");
            Near(new Vector2(0f, -100f), Button("AboutButton"));
            // Back must return the last selected button to x = 0 and bring the background's bottom
            // to about 500.
            Assert.InRange(((RectTransform)Find("Background").transform).offsetMin.y, 499f, 501f);
        }

        [Fact]
        public void SensitivityIsShownSetAndSavedForTheNextStart()
        {
            Run("click Settings", "slide Sensitivity 3");

            Assert.Equal("3", Get<TMP_Text>("SensitivityValue").text);
            Assert.Equal(3f, GameData.sensitivity);

            // After Commands.Start(), both the slider and GameData must still read 3, which shows
            // the value outlasts a restart.
            Commands.Start();
            Run("click Settings", "wait 0.1");
            Assert.Equal(3f, Get<Slider>("Sensitivity").value);
            Assert.Equal(3f, GameData.sensitivity);
        }

        [Fact]
        public void MusicSliderSetsTheMixerInDecibelsAndSavesIt()
        {
            Run("click Settings", "slide Music 0.5");
            Assert.Equal("50%", Get<TMP_Text>("MusicValue").text);
            Scenes.Mixer.GetFloat("MusicVolume", out float half);
            // The mixer takes 20·log10 of the slider value: 0.5 gives about −6.02 dB, and 0.1
            // gives −20 dB.
            Near(-6.02f, half);

            Run("slide Music 0.1");
            Assert.Equal("10%", Get<TMP_Text>("MusicValue").text);
            Scenes.Mixer.GetFloat("MusicVolume", out float tenth);
            Near(-20f, tenth);
            // The saved value is the linear slider value of 0.1, not the decibel value; 1 is the
            // fallback if nothing is stored.
            Assert.Equal(0.1f, Data.Read("mixervol_MusicVolume", 1f));
        }

        [Fact]
        public void SlidersClampTheirValueAndShowTheMusicInPercent()
        {
            Run("click Settings", "slide Sensitivity 30");
            // 30 is clamped to the top of 10, and 0 is clamped to the bottom of 0.1, both on
            // screen and in GameData.
            Assert.Equal("10", Get<TMP_Text>("SensitivityValue").text);
            Run("slide Sensitivity 0");
            Assert.Equal("0.1", Get<TMP_Text>("SensitivityValue").text);
            Assert.Equal(0.1f, GameData.sensitivity);

            Run("slide Music 0");
            Assert.Equal("0%", Get<TMP_Text>("MusicValue").text);
            Scenes.Mixer.GetFloat("MusicVolume", out float silent);
            // Silence must map to −80 dB rather than to the −infinity that log10(0) would give.
            Near(-80f, silent);
        }

        [Fact]
        public void PlayHandsTheViewToThePlayerAfterTheBlendAndReturnGivesItBack()
        {
            Run("click Play", "wait 0.1");
            Assert.True(Blending);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.False(Cursor.visible);
            // At 1.6 s after Play the player is still disabled during the blend; by 2.2 s it must
            // be enabled with PlayerCam active.
            Run("wait 1.5");
            Assert.False(Player.enabled);
            Run("wait 0.6");
            Assert.True(Player.enabled);
            Assert.Equal("PlayerCam", Get<CinemachineBrain>("Main Camera").ActiveVirtualCamera.Name);

            Run("hold Player/Move 0 1", "hold Player/Look 30 0", "wait 0.5", "hold Player/Move 0 0", "hold Player/Look 0 0");
            Assert.True(Player.transform.position.z > 0.5f);
            Assert.True(Player.transform.rotation.eulerAngles.y > 5f);

            Run("press UI/Return", "wait 0.1");
            // Return switches to LobbyCam at once, but the player stays enabled until the blend
            // back ends; 2 s later, the player is off and the cursor is free.
            Assert.Equal("LobbyCam", Get<CinemachineBrain>("Main Camera").ActiveVirtualCamera.Name);
            Assert.True(Player.enabled);
            Run("wait 2");
            Assert.False(Player.enabled);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.True(Cursor.visible);
        }

        [Fact]
        public void ReturnLeavesTheLobbyAloneOnceALevelIsLoaded()
        {
            Run("click Play", "wait 2.5", "press UI/Return", "wait 2", "click Play", "wait 2.5");
            int started = 0;
            // The handler is added only after the earlier return to the lobby, so that return is
            // not counted.
            LobbyManager.Instance.OnStartedToSwitchingToLobby += () => started++;

            // About 1.2 s after interacting, Level1 has loaded, so Return there must not start a
            // lobby switch and timeScale must read 0.
            Run("aim Door1", "press Player/Interact", "wait 1.2", "press UI/Return");

            Assert.Equal("Level1", Scene);
            Assert.Equal(0, started);
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void SwitchToLobbyDoesNothingWhileAlreadyInTheLobby()
        {
            int started = 0;
            LobbyManager.Instance.OnStartedToSwitchingToLobby += () => started++;

            // Already in the lobby, the call must neither raise the event nor start a camera
            // blend.
            LobbyManager.Instance.SwitchToLobby();
            Run("wait 0.1");

            Assert.Equal(0, started);
            Assert.False(Blending);
        }

        [Fact]
        public void AimingAtADoorHighlightsTheAim()
        {
            Run("aim Door1");
            Assert.Equal(Highlighted, Get<Image>("Aim").color);
            Run("aim none");
            Assert.Equal(Default, Get<Image>("Aim").color);
        }

        [Fact]
        public void InteractingWithADoorLoadsItsLevelWhenTheAnimationEnds()
        {
            Run("click Play", "wait 2.5", "aim Door1", "press Player/Interact");
            // Right after Interact, the Canvas animator is in LoadLevel while the scene is still
            // Lobby; the level loads only about 1.1 s later.
            Assert.Equal("LoadLevel", Get<Animator>("Canvas").CurrentState);
            Assert.Equal("Lobby", Scene);

            Run("wait 1.1");
            Assert.Equal("Level1", Scene);
        }

        [Fact]
        public void GetActionNamesWhatWasAskedForWhenItIsMissing()
        {
            Assert.Null(InputActionsManager.Instance.GetAction("Vehicle", "Move"));
            // A missing action map and a missing action are reported separately, each message
            // naming what was asked for.
            Assert.Contains("'Vehicle' action map not found", Output.ToString());

            Assert.Null(InputActionsManager.Instance.GetAction("UI", "Jump"));
            Assert.Contains("Action 'Jump' not found in 'UI' action map", Output.ToString());
        }

        [Fact]
        public void LoadLevelsSkipsAKeyThatIsNotANumber()
        {
            var levels = GameData.LoadLevels("badlevels");

            // Only the numeric key 1 survives; the key 'bonus' is skipped and logged.
            Assert.Equal(new[] { 1 }, levels.Keys);
            Assert.Contains("Skip key 'bonus'", Output.ToString());
        }
    }
}
