// Stand-in for the Input System package (UnityEngine.InputSystem): the maps and actions of an .inputactions file,
// and a keyboard and mouse stand-in through which the host presses an action or holds a value on it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : Object
    {
        private readonly List<InputActionMap> maps = new List<InputActionMap>();

        /// <summary>
        /// Reads the maps and their actions from the JSON of a Unity .inputactions file.
        /// </summary>
        public static InputActionAsset FromJson(string json)
        {
            var asset = new InputActionAsset();
            JObject root = JObject.Parse(json);
            asset.name = (string)root["name"];
            foreach (JToken map in root["maps"] ?? new JArray())
            {
                var actions = (map["actions"] ?? new JArray()).Select(a => new InputAction((string)a["name"]));
                asset.maps.Add(new InputActionMap((string)map["name"], actions));
            }
            return asset;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false) =>
            maps.FirstOrDefault(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));

        public void Enable() => maps.ForEach(m => m.Enable());
    }

    public sealed class InputActionMap
    {
        private readonly List<InputAction> actions;

        internal InputActionMap(string name, IEnumerable<InputAction> actions)
        {
            this.name = name;
            this.actions = actions.ToList();
        }

        public string name { get; }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false) =>
            actions.FirstOrDefault(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));

        public void Enable() => actions.ForEach(a => a.Enable());
    }

    public sealed class InputAction
    {
        private Vector2 held;

        internal InputAction(string name) => this.name = name;

        public string name { get; }
        public bool enabled { get; private set; }

        public event Action<CallbackContext> performed;

        public void Enable() => enabled = true;

        /// <summary>
        /// The value held on the action's control, while the action is enabled.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct => enabled && held is TValue value ? value : default;

        /// <summary>
        /// Keyboard and mouse stand-in: a control bound to this action is pressed; performed fires while enabled.
        /// </summary>
        public void Press()
        {
            if (enabled) performed?.Invoke(new CallbackContext());
        }

        /// <summary>
        /// Keyboard and mouse stand-in: the control bound to this action holds this value until the next hold.
        /// </summary>
        public void Hold(Vector2 value) => held = value;

        public struct CallbackContext
        {
        }
    }
}
