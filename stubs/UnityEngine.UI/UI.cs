// Stand-in for the Unity UI package (UnityEngine.UI): Image and Slider, which hold their state (nothing is drawn).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float current;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public SliderEvent onValueChanged { get; } = new SliderEvent();

        /// <summary>
        /// Clamped to minValue..maxValue and rounded when wholeNumbers; a change raises onValueChanged.
        /// </summary>
        public float value
        {
            get => current;
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool notify)
        {
            float next = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers) next = Mathf.RoundToInt(next);
            if (next == current) return;
            current = next;
            if (notify) onValueChanged.Invoke(current);
        }
    }
}
