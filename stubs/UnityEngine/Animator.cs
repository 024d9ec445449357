// Stand-in for UnityEngine.Animator: a trigger starts the clip the scene gave it, and the clip's animation event
// is sent when the clip ends.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, (float length, string function, string argument)> clips =
            new Dictionary<string, (float, string, string)>();
        private float clipRemaining;

        /// <summary>
        /// The last trigger set.
        /// </summary>
        public string CurrentState { get; private set; }

        /// <summary>
        /// Scene setup: the clip a trigger plays, and the function (with its string argument) its end event calls.
        /// </summary>
        public void AddClip(string trigger, float length, string function, string argument) =>
            clips[trigger] = (length, function, argument);

        public void SetTrigger(string name)
        {
            CurrentState = name;
            clipRemaining = clips.TryGetValue(name, out var clip) ? clip.length : 0f;
        }

        private void Update()
        {
            if (CurrentState == null || clipRemaining <= 0f || !clips.TryGetValue(CurrentState, out var clip)) return;
            clipRemaining -= Time.deltaTime;
            if (clipRemaining <= 0f && clip.function != null) gameObject.SendMessage(clip.function, clip.argument);
        }
    }
}
