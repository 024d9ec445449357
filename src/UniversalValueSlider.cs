/*
 * Binds a UI slider to a bounded float setting. It fixes the slider range, then restores the
 * stored value or a default at start. On every change it clamps the value, refreshes the label,
 * raises a static event and stores the value. Because the event is static, listeners hear every
 * instance of this component, and the storage key picks which stored setting is used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UniversalValueSlider : MonoBehaviour
{
    [Header("Slider")]
    [SerializeField] private Slider slider;
    [SerializeField] private bool wholeNumbers = false; // если нужно целое число

    [Header("Value Range")]
    [SerializeField] private float minValue = 0.1f;
    [SerializeField] private float maxValue = 10f;
    [SerializeField] private float defaultValue = 1f;

    [Header("Value Text")]
    [SerializeField] private TMP_Text valueText; // сюда что угодно выведешь
    [Tooltip("String.Format pattern. Example: \"Sensitivity: {0:0.##}\"")]
    [SerializeField] private string textFormat = "{0:0.##}";
    [SerializeField] private bool showAsPercent = false; // если true — покажем в %, 0..100 внутри min..max

    [Header("Save/Load")]
    [SerializeField] private string prefsKey = "sensitivity";
    [SerializeField] private bool loadSavedValue = true;
    [SerializeField] private bool saveValue = true;

    [Header("Events")]
    public static Action<float> onValueChanged;

    private void Awake()
    {
        if (slider == null) slider = GetComponent<Slider>();

        slider.minValue = minValue;
        slider.maxValue = maxValue;
        slider.wholeNumbers = wholeNumbers;
    }

    private void Start()
    {
        // When loading is off, the stored value is still overwritten with the default by
        // ApplyValue if saveValue is on.
        if (loadSavedValue)
        {
            float saved = Data.Read(prefsKey, defaultValue);
            slider.SetValueWithoutNotify(Mathf.Clamp(saved, minValue, maxValue));
        }
        else
        {
            slider.SetValueWithoutNotify(Mathf.Clamp(defaultValue, minValue, maxValue));
        }

        // Called by hand because the silent set above skips onValueChanged; this fills the label
        // and raises the event for the start value.
        ApplyValue(slider.value);
    }

    private void OnEnable()
    {
        slider.onValueChanged.AddListener(ApplyValue);
    }

    private void OnDisable()
    {
        slider.onValueChanged.RemoveListener(ApplyValue);
    }

    private void ApplyValue(float value)
    {
        float clamped = Mathf.Clamp(value, minValue, maxValue);

        // UI text
        if (valueText != null)
        {
            if (showAsPercent)
            {
                // Example with range 0.1..10: the value 5.05 gives t of 0.5 and shows 50%.
                float t = Mathf.InverseLerp(minValue, maxValue, clamped); // 0..1
                int percent = Mathf.RoundToInt(t * 100f);
                valueText.text = $"{percent}%";
            }
            else
            {
                // если пользователь не задал формат — просто число
                if (string.IsNullOrEmpty(textFormat))
                    valueText.text = clamped.ToString("0.##");
                else
                    valueText.text = string.Format(textFormat, clamped);
            }
        }

        // Любая логика под значение
        onValueChanged?.Invoke(clamped);

        // Save
        if (saveValue)
            Data.Save(prefsKey, clamped);
    }
}
