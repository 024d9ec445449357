/*
 * Drives the game from text. Start resets the Engine, registers the scenes that Scenes builds,
 * loads the Lobby and advances one frame. After that, each Run call splits one line into a command
 * word and its arguments. Several commands look up an input action, a button callback in
 * Scenes.Buttons, or a scene object by name, then advance the Engine by one frame of a sixtieth of
 * a second, handing their change to Engine.Frame as that frame's action. Show writes the scene,
 * camera, player and per-object component state to standard output.
 */
using System;
using System.Globalization;
using System.Linq;
using Cinemachine;
using Nobi.UiRoundedCorners;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The typed commands: input, frames, clicks, aim, gizmos, and what the screen shows.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Every simulated frame lasts a sixtieth of a second; wait turns seconds into a frame
        /// count with it.
        /// </summary>
        private const float FrameLength = 1f / 60f;

        /// <summary>
        /// Starts the game anew: the scenes registered, the Lobby loaded and its first frame shown.
        /// </summary>
        public static void Start()
        {
            Engine.Reset();
            Scenes.Register();
            // The name must match the one Scenes.Register hands to Engine.RegisterScene, and one
            // frame is advanced after loading, before any command runs.
            SceneManager.LoadScene("Lobby");
            Engine.Frame(FrameLength);
        }

        /// <summary>
        /// Each case's guard does the lookup. When a guard fails, the word falls through to the
        /// bare case further down and prints an unknown-name message instead of acting.
        /// </summary>
        public static void Run(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped, so a command script can carry its
            // own comments.
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            // A missing argument becomes an empty string, which FindAction never matches because
            // it has no slash.
            string argument = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                // press takes Map/Action; the action's Press is handed to Engine.Frame as that
                // frame's action rather than called here.
                case "press" when FindAction(argument) is InputAction pressed:
                    Engine.Frame(FrameLength, pressed.Press);
                    break;
                // hold needs exactly two numbers, e.g. "hold Map/Action 0 1" stores (0, 1) on the
                // action; no frame is advanced, so later frames read the value.
                case "hold" when FindAction(argument) is InputAction held && words.Length == 4:
                    held.Hold(new Vector2(Number(words[2]), Number(words[3])));
                    break;
                // "wait 0.5" gives 0.5 / (1/60) = 30 frames, and 0.01 seconds (0.6 frames) rounds
                // to one. Zero, negative or unparsable seconds run none, and a wait without
                // exactly one argument reaches the default message.
                case "wait" when words.Length == 2:
                    for (int i = Mathf.RoundToInt(Number(argument) / FrameLength); i > 0; i--) Engine.Frame(FrameLength);
                    break;
                // Button names are the keys the current scene put in Scenes.Buttons, e.g. Play or
                // Resume; the callback runs as the frame's action.
                case "click" when Scenes.Buttons.TryGetValue(argument, out var click):
                    Engine.Frame(FrameLength, () => click());
                    break;
                // The value is assigned inside the frame's action through Slider.value, so
                // onValueChanged listeners run as for a drag; an unparsable number assigns 0.
                case "slide" when Find(argument)?.GetComponent<Slider>() is Slider slider && words.Length == 3:
                    Engine.Frame(FrameLength, () => slider.value = Number(words[2]));
                    break;
                // Matched before the lookup case, so "aim none" clears the aim even if an object
                // is named none.
                case "aim" when argument == "none":
                    Engine.Aimed = null;
                    Engine.Frame(FrameLength);
                    break;
                // Only an object that has a Collider can be aimed at; one without falls through to
                // the unknown-name message.
                case "aim" when Find(argument)?.GetComponent<Collider>() is Collider aimed:
                    Engine.Aimed = aimed;
                    Engine.Frame(FrameLength);
                    break;
                // Unlike the other lookups, this advances no frame.
                case "gizmos" when Find(argument) is GameObject drawn:
                    Engine.DrawGizmos(drawn);
                    break;
                case "show":
                    Show();
                    break;
                // Reached only when the guarded case above failed: a name not found, a wrong word
                // count for hold or slide, or an object lacking the needed component.
                case "press":
                case "hold":
                case "click":
                case "slide":
                case "aim":
                case "gizmos":
                    Console.WriteLine($"Unknown name '{argument}' for {words[0]}.");
                    break;
                default:
                    Console.WriteLine($"Unknown command '{line.Trim()}'.");
                    break;
            }
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same under every locale; text that is not a
        /// number gives 0.
        /// </summary>
        private static float Number(string text) =>
            float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;

        private static InputAction FindAction(string mapAndAction)
        {
            string[] parts = mapAndAction.Split('/');
            // Expects exactly one slash, as in Map/Action; any other shape, an unknown map or
            // action, or an asset not yet read gives null.
            return parts.Length == 2 ? Scenes.Inputs?.FindActionMap(parts[0])?.FindAction(parts[1]) : null;
        }

        /// <summary>
        /// FindObjectsOfType skips inactive objects, so anything under the lobby's hidden Settings
        /// object can't be found until Settings is clicked. With duplicate names the first one
        /// returned wins.
        /// </summary>
        private static GameObject Find(string name) => UnityEngine.Object.FindObjectsOfType<GameObject>().FirstOrDefault(go => go.name == name);

        public static void Show()
        {
            Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, timeScale {Time.timeScale}, cursor {Cursor.lockState}, visible {Cursor.visible}");
            // Camera.main is the camera tagged MainCamera, which Scenes sets; with none, the
            // camera line is skipped.
            Camera camera = Camera.main;
            if (camera != null)
            {
                string line = $"camera {(camera.orthographic ? "orthographic" : "perspective")}, near {camera.nearClipPlane}, rotation {camera.transform.rotation}";
                // With a Cinemachine brain the line also names the live virtual camera (blank when
                // there is none) and whether a blend is under way.
                if (camera.GetComponent<CinemachineBrain>() is CinemachineBrain brain)
                    line += $", live {brain.ActiveVirtualCamera?.Name}, blending {brain.IsBlending}";
                Console.WriteLine(line);
            }

            var player = UnityEngine.Object.FindObjectsOfType<PlayerFPSController>().FirstOrDefault();
            if (player != null)
            {
                // The Rigidbody lookup relies on Scenes.Player adding one beside every controller.
                Console.WriteLine($"player enabled {player.enabled}, position {player.transform.position}, rotation {player.transform.rotation}, " +
                    $"gravity {player.GravityVector}, velocity {player.GetComponent<Rigidbody>().velocity}");
            }

            // One indented line per active object, with a clause added for each component of
            // interest it carries.
            foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                string line = $"  {go.name} {go.transform.position}";
                if (go.GetComponent<TMP_Text>() is TMP_Text text) line += $", text \"{text.text}\"";
                if (go.GetComponent<Image>() is Image image) line += $", image {image.color}";
                // The format "0.##" prints at most two decimals, e.g. 0.456 as 0.46 and 1 as 1.
                if (go.GetComponent<Slider>() is Slider slider) line += $", slider {slider.value:0.##}";
                if (go.transform is RectTransform rect) line += $", rect {rect.anchoredPosition}, offsetMin {rect.offsetMin}";
                if (go.GetComponent<ImageWithIndependentRoundedCorners>() is ImageWithIndependentRoundedCorners corners) line += $", r {corners.r}";
                if (go.GetComponent<MeshRenderer>() is MeshRenderer renderer) line += $", renderer {(renderer.enabled ? "on" : "off")}";
                // The comparison with true treats a missing Volume or profile (null) as no match,
                // so only a profile holding ColorAdjustments adds the clause.
                if (go.GetComponent<Volume>()?.profile?.TryGet(out ColorAdjustments adjustments) == true)
                    line += $", saturation {adjustments.saturation.value:0.##}, contrast {adjustments.contrast.value:0.##}";
                // MusicVolume is read from Scenes.Mixer only beside a VolumeSliderToMixer, and
                // only when GetFloat reports success.
                if (go.GetComponent<VolumeSliderToMixer>() != null && Scenes.Mixer.GetFloat("MusicVolume", out float volume))
                    line += $", mixer MusicVolume {volume:0.##} dB";
                if (go.GetComponent<Animator>() is Animator animator) line += $", animator {animator.CurrentState}";
                Console.WriteLine(line);
            }
        }
    }
}
