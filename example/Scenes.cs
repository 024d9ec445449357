/*
 * Builds every scene in code. Register reads the input actions file and gives Engine one builder
 * per scene name, taking the level names from GameData.LoadLevels. Each builder clears Buttons,
 * creates objects through Make, Box and Rect, adds the game's components and fills their
 * serialized fields by name through Set. A wrongly named field therefore fails by reflection when
 * the scene is built. References that point forward are held in variables declared null and
 * assigned later, which the lambdas read only when invoked. Buttons and Mixer are the static state
 * Commands reads back for click and show.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Cinemachine;
using Nobi.UiRoundedCorners;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the scenes in code, each script wired as the inspector would, in the scene's creation order.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Aim colours shared by the lobby and level UIs: opaque white by default, and an
        /// orange-yellow while highlighted.
        /// </summary>
        private static readonly Color32 DefaultAim = new Color32(255, 255, 255, 255);
        private static readonly Color32 HighlightedAim = new Color32(255, 200, 0, 255);

        /// <summary>
        /// The current scene's buttons and what their clicks call.
        /// </summary>
        public static readonly Dictionary<string, UnityAction> Buttons = new Dictionary<string, UnityAction>();

        /// <summary>
        /// The project's input asset, one for every scene, as in the editor.
        /// </summary>
        public static InputActionAsset Inputs { get; private set; }
        /// <summary>
        /// Assigned only while the Lobby is built, so it is null until then and keeps that lobby's
        /// mixer through the levels.
        /// </summary>
        public static AudioMixer Mixer { get; private set; }

        public static void Register()
        {
            // File.ReadAllText throws if InputActions.inputactions is absent from the program's
            // folder, and that happens before any scene is registered.
            Inputs = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "InputActions.inputactions")));
            Engine.RegisterScene("Lobby", Lobby);
            // The Dictionary indexer throws KeyNotFoundException if the levels data has no entry 1
            // or 2.
            Dictionary<int, GameData.LevelData> levels = GameData.LoadLevels("levels");
            Engine.RegisterScene(levels[1].LevelName, Level1);
            Engine.RegisterScene(levels[2].LevelName, Level2);
        }

        private static void Lobby()
        {
            // Clearing first leaves only this scene's callbacks for click.
            Buttons.Clear();
            Make("GameData").AddComponent<GameData>();
            // The manager gets the shared asset that Commands also presses actions on.
            Set(Make("InputActionsManager").AddComponent<InputActionsManager>(), "inputActions", Inputs);

            // The lobby's real camera starts at the LobbyCam pose; the CinemachineBrain then
            // places it at whichever virtual camera is live.
            GameObject camera = Make("Main Camera", new Vector3(0f, 2f, 1f));
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var brain = camera.AddComponent<CinemachineBrain>();
            var lobbyCam = Make("LobbyCam", new Vector3(0f, 2f, 1f)).AddComponent<CinemachineVirtualCamera>();
            // LobbyCam's 10 outranks PlayerCam's 0, so the lobby view is live at start, since
            // Cinemachine shows the highest priority.
            lobbyCam.Priority = 10;
            var blendEvents = Make("CameraBlendEvents").AddComponent<CameraBlendEvents>();
            Set(blendEvents, "brain", brain);

            // Because the name is Eye rather than Main Camera, the eye gets no Camera and no tag
            // and only carries PlayerCam. The controller starts disabled while the lobby view is
            // live.
            PlayerFPSController player = Player("Eye", false);
            player.enabled = false;
            // GetChild(0) is the eye, because Player makes it the player's first child.
            var playerCam = Make("PlayerCam", Vector3.zero, player.transform.GetChild(0)).AddComponent<CinemachineVirtualCamera>();
            playerCam.Priority = 0;
            Box(Make("Floor", new Vector3(0f, -0.5f, 0f)), new Vector3(20f, 1f, 20f));

            // Declared null so the door lambdas can capture it. They read it only when a door is
            // interacted with, after the LobbyManager below has been assigned.
            LobbyManager lobby = null;
            // Both doors use Level2Part2Activator for its onInteract event: Door1 starts level 1
            // and Door2 level 2.
            Set(Box(Make("Door1", new Vector3(-1f, 1f, 2f)), new Vector3(1f, 2f, 0.2f)).gameObject.AddComponent<Level2Part2Activator>(),
                "onInteract", Event(() => lobby.StartLevel(1)));
            Set(Box(Make("Door2", new Vector3(1f, 1f, 2f)), new Vector3(1f, 2f, 0.2f)).gameObject.AddComponent<Level2Part2Activator>(),
                "onInteract", Event(() => lobby.StartLevel(2)));
            Box(Make("Wall", new Vector3(2.5f, 1f, 0f)), new Vector3(0.2f, 2f, 4f));
            lobby = Make("LobbyManager").AddComponent<LobbyManager>();

            GameObject canvas = Make("Canvas");
            var animator = canvas.AddComponent<Animator>();
            // The LoadLevel trigger plays a one-second clip whose end event calls RunEvent with
            // "LoadLevel" on the canvas. The AnimationFuncCaller entry with that id holds
            // LobbyManager.LoadLevelFromAnimation.
            animator.AddClip("LoadLevel", 1f, "RunEvent", "LoadLevel");
            canvas.AddComponent<AnimationFuncCaller>().events.Add(
                new AnimationFuncCaller.Events { id = "LoadLevel", events = Event(lobby.LoadLevelFromAnimation) });
            // Field names are matched case-sensitively, so LobbyCam, PlayerCam and UIAnimator must
            // be spelled exactly as declared.
            Set(lobby, "player", player, "LobbyCam", lobbyCam, "PlayerCam", playerCam, "cameraBlendEvents", blendEvents, "UIAnimator", animator);
            var lobbyUI = canvas.AddComponent<LobbyUIManager>();
            var aim = Make("Aim", Vector3.zero, canvas.transform).AddComponent<Image>();
            Set(lobbyUI, "player", player, "lobbyManager", lobby, "aimImage", aim, "defaultAimColor", DefaultAim,
                "highlightedAimColor", HighlightedAim, "UIAnimator", animator);

            GameObject menuObject = Make("Menu", Vector3.zero, canvas.transform);
            var menu = menuObject.AddComponent<MenuAnimation>();
            // The buttons stack at y 100, 0 and -100 over the background, and each selected
            // position moves its button 150 to the right at the same height.
            var background = Rect("Background", menuObject.transform, Vector2.zero);
            Set(menu, "backgroundTransform", background, "background", background.gameObject.AddComponent<ImageWithIndependentRoundedCorners>(),
                "playButton", Rect("PlayButton", menuObject.transform, new Vector2(0f, 100f)),
                "settingsButton", Rect("SettingsButton", menuObject.transform, new Vector2(0f, 0f)),
                "aboutGameButton", Rect("AboutButton", menuObject.transform, new Vector2(0f, -100f)),
                "startBackgroundBottomPos", 1000f,
                "PositionOfPlayButtonWhenSelected", new Vector2(150f, 100f),
                "PositionOfSettingsButtonWhenSelected", new Vector2(150f, 0f),
                "PositionOfAboutGameButtonWhenSelected", new Vector2(150f, -100f));

            GameObject settings = Make("Settings", Vector3.zero, canvas.transform);
            // Settings starts hidden: the Settings button shows it and Back hides it again.
            settings.SetActive(false);
            GameObject sensitivity = Make("Sensitivity", Vector3.zero, settings.transform);
            Set(sensitivity.AddComponent<UniversalValueSlider>(), "slider", sensitivity.AddComponent<Slider>(),
                "valueText", Make("SensitivityValue", Vector3.zero, settings.transform).AddComponent<TMP_Text>());
            GameObject music = Make("Music", Vector3.zero, settings.transform);
            // A new mixer is made on each Lobby build and kept in Mixer, so show can read
            // MusicVolume back.
            Mixer = new AudioMixer { name = "Mixer" };
            Set(music.AddComponent<VolumeSliderToMixer>(), "mixer", Mixer, "slider", music.AddComponent<Slider>(),
                "volumeText", Make("MusicValue", Vector3.zero, settings.transform).AddComponent<TMP_Text>());

            // Click names map to the calls the real buttons would make: Play animates the menu and
            // switches LobbyManager to the player.
            Buttons["Play"] = () =>
            {
                menu.AnimatePlayButtonSelected();
                lobby.SwitchToPlayer();
            };
            Buttons["Settings"] = () =>
            {
                menu.AnimateSettingsButtonSelected();
                settings.SetActive(true);
            };
            Buttons["About"] = menu.AnimateAboutGameButtonSelected;
            // Back resets the menu animation and hides Settings, undoing whichever of Play,
            // Settings or About ran.
            Buttons["Back"] = () =>
            {
                menu.Reset();
                settings.SetActive(false);
            };
        }

        private static void Level1()
        {
            Buttons.Clear();
            // Named Main Camera, so in levels the player's eye is itself the tagged scene camera,
            // with no Cinemachine brain.
            PlayerFPSController player = Player("Main Camera", false);
            Box(Make("Floor", new Vector3(0f, -0.5f, 0f)), new Vector3(20f, 1f, 20f));
            Make("MaskManager").AddComponent<MaskManager>();
            Set(Make("TwoDimensionalMask").AddComponent<TwoDimensionalMask>(), "player", player);
            // Parented to the player, so the body's MeshRenderer and its controller move with it.
            GameObject body = Make("Body", Vector3.zero, player.transform);
            body.AddComponent<MeshRenderer>();
            body.AddComponent<PlayerMeshRendererController>();

            GameObject bridge = Make("Bridge", new Vector3(0f, 0f, 8f));
            Make("Plank1", Vector3.zero, bridge.transform);
            Make("Plank2", new Vector3(0f, 0f, 1f), bridge.transform);
            // The bridge gets Front, show true and an offset one unit up; the roof below gets Top
            // and show false.
            Set(bridge.AddComponent<On2DDim>(), "orientation", TwoDimensionalMask.MaskOrientationEnum.Front, "show", true,
                "offset", new Vector3(0f, 1f, 0f));
            GameObject roof = Make("Roof", new Vector3(0f, 3f, 0f));
            Make("RoofTile", Vector3.zero, roof.transform);
            Set(roof.AddComponent<On2DDim>(), "orientation", TwoDimensionalMask.MaskOrientationEnum.Top, "show", false);

            // Declared null so the correct-pin event can capture it; the door is created after the
            // keypad and assigned before any pin is entered.
            GameObject door = null;
            var keypad = Make("Keypad", new Vector3(1.2f, 2f, 0f)).AddComponent<PinCodeManager>();
            Set(keypad, "pinDisplayText", Make("PinDisplay", new Vector3(1.2f, 2.2f, 0f)).AddComponent<TMP_Text>(),
                "onCorrectPinEntered", Event(() => door.SetActive(false)), "onIncorrectPinEntered", new UnityEvent());
            // Ten keys, 0 to 9, in a row along z 0.2 apart: key 0 sits at -0.9 and key 9 at 0.9,
            // and each sends its digit as a string.
            for (int digit = 0; digit < 10; digit++)
            {
                GameObject key = Make($"Key{digit}", new Vector3(1.2f, 1.6f, -0.9f + 0.2f * digit));
                Box(key, new Vector3(0.05f, 0.15f, 0.15f));
                Set(key.AddComponent<PinCodeButton>(), "pinCodeManager", keypad, "buttonValue", digit.ToString());
            }
            door = Box(Make("Door", new Vector3(0f, 1f, 5f)), new Vector3(2f, 2f, 0.2f)).gameObject;
            Box(Make("Wall", new Vector3(0f, 1f, -2.5f)), new Vector3(4f, 2f, 0.2f));

            GameObject reward = Make("Reward", new Vector3(2f, 1.5f, 1f));
            Box(reward, new Vector3(0.5f, 0.5f, 0.5f));
            GameObject loadingLobby = Make("LoadingLobby");
            Set(reward.AddComponent<MaskReward>(), "loadingLobbyObject", loadingLobby);
            reward.AddComponent<FloatAndRotate>();
            // LoadingLobby is deactivated before ActivityEvents is added, so that component is
            // first enabled only when LoadingLobby is activated later, not during the build. Its
            // OnEnableEvent holds Level1Manager.LevelCompleted.
            loadingLobby.SetActive(false);
            var events = loadingLobby.AddComponent<ActivityEvents>();
            var manager = Make("Level1Manager").AddComponent<Level1Manager>();
            Set(events, "OnEnableEvent", Event(manager.LevelCompleted));

            // The stop menu's Quit button calls Level1Manager.LevelFailed.
            LevelCanvas(manager.LevelFailed);

            GameObject gizmo = Make("Gizmo", new Vector3(0f, 0f, -3f));
            // A single triangle over three vertices gives MeshGizmoDrawer a mesh; "gizmos Gizmo"
            // draws it.
            gizmo.AddComponent<MeshFilter>().sharedMesh = new Mesh
            {
                vertices = new[] { Vector3.zero, new Vector3(1f, 0f, 0f), new Vector3(0f, 1f, 0f) },
                triangles = new[] { 0, 1, 2 }
            };
            gizmo.AddComponent<MeshGizmoDrawer>();
        }

        private static void Level2()
        {
            Buttons.Clear();
            // Passing true adds a GravityAxisSwitcher, which DieManager is handed below.
            PlayerFPSController player = Player("Main Camera", true);
            Box(Make("Floor", new Vector3(0f, -0.5f, 0f)), new Vector3(8f, 1f, 8f));

            // The profile holds one ColorAdjustments; GrayMask gets the volume, and show prints
            // its saturation and contrast.
            var volume = Make("Global Volume").AddComponent<Volume>();
            volume.profile = new VolumeProfile();
            volume.profile.Add<ColorAdjustments>();
            var maskManager = Make("MaskManager").AddComponent<MaskManager>();
            Set(Make("GrayMask").AddComponent<GrayMask>(), "player", player, "globalVolume", volume, "transitionSpeed", 8f);

            // Layer 8 and layer 9 match the masks below: 1 << 8 = 256 for NonMaskLayer and 1 << 9
            // = 512 for WithMaskLayer.
            Box(Make("FakeBridge", new Vector3(-6f, -0.5f, 0f)), new Vector3(4f, 1f, 2f)).gameObject.layer = 8;
            Box(Make("HiddenPath", new Vector3(-6f, -0.5f, 3f)), new Vector3(4f, 1f, 2f)).gameObject.layer = 9;
            var level = Make("Level2Manager").AddComponent<Level2Manager>();
            // The casts box LayerMask values; FieldInfo.SetValue rejects a boxed int for a
            // LayerMask field.
            Set(level, "maskManager", maskManager, "NonMaskLayer", (LayerMask)(1 << 8), "WithMaskLayer", (LayerMask)(1 << 9));

            // Declared null for the switch's lambda; it is assigned right after, before anyone can
            // interact.
            GameObject part2Path = null;
            Set(Box(Make("Part2Switch", new Vector3(-1f, 1.5f, 1.5f)), new Vector3(0.3f, 0.3f, 0.3f)).gameObject.AddComponent<Level2Part2Activator>(),
                "onInteract", Event(() => level.AddNewWithMaskObject(part2Path)));
            // Part2Path is on the with-mask layer but starts inactive; the switch hands it to
            // Level2Manager.AddNewWithMaskObject.
            part2Path = Box(Make("Part2Path", new Vector3(-6f, -0.5f, 6f)), new Vector3(4f, 1f, 2f)).gameObject;
            part2Path.layer = 9;
            part2Path.SetActive(false);

            // GravityWall pulls along X with 9.81 and a stick force of 5; GravityReset, whose box
            // ends where the wall begins at x 3, restores the default gravity.
            Set(Box(Make("GravityWall", new Vector3(3.5f, 4f, 0f)), new Vector3(1f, 8f, 8f)).gameObject.AddComponent<GravitySurfaceField>(),
                "axis", PlayerFPSController.GravityAxis.X, "signedMagnitude", 9.81f, "attractionEnabled", true, "stickForce", 5f);
            Set(Box(Make("GravityReset", new Vector3(2.25f, 3.25f, 0f)), new Vector3(1.5f, 0.5f, 8f)).gameObject.AddComponent<GravitySurfaceField>(),
                "resetToDefaultGravity", true);

            GameObject spawn = Make("SpawnPoint", new Vector3(0f, 1f, 0f));
            // Declared null because the trigger lambdas are built before DieManager exists; they
            // read it only when the player enters a trigger.
            DieManager die = null;
            GameObject checkpoint = Make("Checkpoint", new Vector3(0f, 1f, -2f));
            PlayerTrigger(checkpoint, new Vector3(4f, 2f, 0.2f), () => die.UpdateSpawnPoint(checkpoint.transform));
            // A 100 by 100 trigger ten units below the floor catches any fall off the level.
            PlayerTrigger(Make("DeathZone", new Vector3(0f, -10f, 0f)), new Vector3(100f, 2f, 100f), () => die.OnPlayerDie());
            GameObject dieText = Make("DieText");
            dieText.AddComponent<TMP_Text>().text = "You died";
            // The death text starts hidden and is handed to DieManager.
            dieText.SetActive(false);
            die = Make("DieManager").AddComponent<DieManager>();
            Set(die, "player", player, "spawnPoint", spawn.transform, "dieText", dieText, "gravityAxisSwitcher", player.GetComponent<GravityAxisSwitcher>());
            PlayerTrigger(Make("Exit", new Vector3(-3f, 1f, 0f)), new Vector3(0.5f, 2f, 2f), level.LevelCompleted);

            LevelCanvas(level.LevelFailed);
        }

        /// <summary>
        /// Player with Rigidbody, capsule, controller and interaction, and its camera child one eye height up.
        /// </summary>
        private static PlayerFPSController Player(string cameraName, bool gravitySwitcher)
        {
            // The player stands at y 1 and the eye sits at local y 0.6, so the eye starts at a
            // world height of 1.6.
            GameObject player = Make("Player", new Vector3(0f, 1f, 0f));
            player.tag = "Player";
            player.AddComponent<Rigidbody>();
            player.AddComponent<CapsuleCollider>();
            var controller = player.AddComponent<PlayerFPSController>();
            GameObject eye = Make(cameraName, new Vector3(0f, 0.6f, 0f), player.transform);
            // Only a player whose eye is named Main Camera gets a Camera and the MainCamera tag,
            // which Camera.main finds.
            if (cameraName == "Main Camera")
            {
                eye.tag = "MainCamera";
                eye.AddComponent<Camera>();
            }
            Set(controller, "cameraTransform", eye.transform);
            if (gravitySwitcher) Set(player.AddComponent<GravityAxisSwitcher>(), "player", controller, "cameraTransform", eye.transform);
            player.AddComponent<PlayerInteract>();
            return controller;
        }

        /// <summary>
        /// A level's canvas: aim, 3D panel and title, and the stop menu with its Resume and Quit buttons.
        /// </summary>
        private static void LevelCanvas(UnityAction quit)
        {
            GameObject canvas = Make("Canvas");
            // Level1UIManager serves the canvas of both levels.
            var ui = canvas.AddComponent<Level1UIManager>();
            Set(ui, "aimImage", Make("Aim", Vector3.zero, canvas.transform).AddComponent<Image>(),
                "defaultAimColor", DefaultAim, "highlightedAimColor", HighlightedAim,
                "_3DPanel", Make("3DPanel", Vector3.zero, canvas.transform),
                "LevelTitleText", Make("LevelTitle", Vector3.zero, canvas.transform).AddComponent<TMP_Text>());
            GameObject stopMenu = Make("StopMenu", Vector3.zero, canvas.transform);
            stopMenu.SetActive(false);
            var stop = Make("StopMenuManager").AddComponent<StopMenuManager>();
            Set(stop, "StopMenu", stopMenu);
            // Resume and Quit are the stop menu's click names; Quit calls whatever failure handler
            // the level passes in.
            Buttons["Resume"] = stop.ResumeGame;
            Buttons["Quit"] = quit;
        }

        private static void PlayerTrigger(GameObject go, Vector3 size, UnityAction onEnter)
        {
            // A trigger, so the player passes through and only an enter event results.
            Box(go, size).isTrigger = true;
            // "Player" matches the tag that Player sets on the player object.
            Set(go.AddComponent<ColliderEvents>(), "m_tag", "Player", "OnTriggerEnterEvent", Event(onEnter));
        }

        private static GameObject Make(string name, Vector3 position = default, Transform parent = null)
        {
            var go = new GameObject(name);
            // With no parent the object stays at the root, so the local position is the world
            // position; with a parent the position is relative to it.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        private static RectTransform Rect(string name, Transform parent, Vector2 anchoredPosition)
        {
            // Creating the object with RectTransform makes its transform one; the cast would throw
            // on a plain Transform.
            var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rect.SetParent(parent, false);
            rect.anchoredPosition = anchoredPosition;
            return rect;
        }

        private static BoxCollider Box(GameObject go, Vector3 size)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            return box;
        }

        private static UnityEvent Event(UnityAction call)
        {
            // Wraps one call as a runtime listener, giving Set a UnityEvent to put into event
            // fields.
            var unityEvent = new UnityEvent();
            unityEvent.AddListener(call);
            return unityEvent;
        }

        /// <summary>
        /// Sets serialized fields by name, as the inspector does: pairs of field name and value.
        /// </summary>
        public static T Set<T>(T target, params object[] fieldsAndValues)
        {
            // Reads pairs. An odd number of entries throws IndexOutOfRangeException at the last
            // name, and a name that is not a string throws InvalidCastException.
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
            {
                var name = (string)fieldsAndValues[i];
                FieldInfo field = null;
                // Walks up the base types, because GetField with NonPublic does not return private
                // fields declared in a base class.
                for (Type type = target.GetType(); field == null && type != null; type = type.BaseType)
                    field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A name found on no type leaves field null, so SetValue throws
                // NullReferenceException; the value must also fit the field's type.
                field.SetValue(target, fieldsAndValues[i + 1]);
            }
            return target;
        }
    }
}
