/*
 * Drives an exposed AudioMixer parameter from a 0..1 slider, mapping the slider position
 * logarithmically onto a decibel range. Awake derives a storage key from the parameter name and
 * fixes the slider range. Start restores the stored position silently and applies it once. Each
 * later change resets the mixer value, the percent label and the stored value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using TMPro;

public class VolumeSliderToMixer : MonoBehaviour
{
    [Header("Mixer")]
    [SerializeField] private AudioMixer mixer;
    [Tooltip("Имя Exposed Parameter в AudioMixer (например: MusicVolume)")]
    [SerializeField] private string exposedParam = "MusicVolume";

    [Header("Slider")]
    [Tooltip("Если пусто — возьмётся Slider на этом объекте")]
    [SerializeField] private Slider slider;

    [Header("dB Range")]
    [Tooltip("Минимальная громкость (dB). -80 обычно = почти тишина")]
    [SerializeField] private float minDb = -80f;
    [Tooltip("Максимальная громкость (dB). 0 = без усиления")]
    [SerializeField] private float maxDb = 0f;

    [Header("Value Text")]
    [Tooltip("Текст для отображения громкости (можно оставить пустым)")]
    [SerializeField] private TMP_Text volumeText;

    [Header("Optional")]
    [SerializeField] private bool loadSavedValue = true;
    [SerializeField] private bool saveValue = true;

    private string _prefsKey;

    private void Awake()
    {
        // The key includes the parameter name, so sliders for different mixer parameters store
        // separate values.
        _prefsKey = $"mixervol_{exposedParam}";

        if (slider == null) slider = GetComponent<Slider>();

        // Слайдер 0..1 (проценты)
        slider.minValue = 0f;
        slider.maxValue = 1f;
        slider.wholeNumbers = false;
    }

    private void Start()
    {
        if (loadSavedValue)
        {
            float saved = Data.Read<float>(_prefsKey, 1f);
            slider.SetValueWithoutNotify(saved);
        }

        SetVolumeFromSlider(slider.value);
    }

    private void OnEnable()
    {
        slider.onValueChanged.AddListener(SetVolumeFromSlider);
    }

    private void OnDisable()
    {
        slider.onValueChanged.RemoveListener(SetVolumeFromSlider);
    }

    private void SetVolumeFromSlider(float value01)
    {
        // защита от -inf
        float v = Mathf.Clamp(value01, 0.0001f, 1f);

        // v: 0..1 -> log10(v) ~ -4..0
        float db = Mathf.Lerp(minDb, maxDb, Mathf.InverseLerp(-4f, 0f, Mathf.Log10(v)));

        // Example with -80..0 dB: the value 0.01 has log10 of -2, halfway along -4..0, giving -40
        // dB; a value of 0 clamps to 0.0001 and gives -80.
        mixer.SetFloat(exposedParam, db);

        // Обновляем текст процентов (0..100%)
        if (volumeText != null)
        {
            // Uses the unclamped value, so position 0 shows 0% while the mixer sits at minDb.
            int percent = Mathf.RoundToInt(value01 * 100f);
            volumeText.text = $"{percent}%";
        }

        if (saveValue)
            Data.Save<float>(_prefsKey, value01);
    }
}
