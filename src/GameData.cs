using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Persistent singleton that loads level data and holds session state in static fields shared
/// across scenes.
/// </summary>
public class GameData : MonoBehaviour
{
    public class GameSession
    {
        public bool LevelCompleted;
        public int Id;
        public LevelData data;

        /// <summary>
        /// An id missing from Levels leaves data null, which later readers such as the level title
        /// will dereference.
        /// </summary>
        public GameSession(int id)
        {
            Id = id;
            data = Levels.GetValueOrDefault(id);
        }
    }
    public static Dictionary<int, LevelData> Levels = new Dictionary<int, LevelData>();
    public static List<int> openLevels = new List<int>();
    public static GameSession gameSession;
    public static float sensitivity;
    public static GameData Instance { get; private set; }

    /// <summary>
    /// A duplicate destroys itself and stops, so levels load and the handler is added once.
    /// </summary>
    private void Awake()
    {
        //Singleton
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        // Loads the resource named levels; an absent asset throws and stops the rest of Awake.
        Levels = LoadLevels("levels");
        openLevels.Add(1);
        openLevels.Add(2);
        UniversalValueSlider.onValueChanged += UpdateSensitivity;
        // Sensitivity defaults to the slider's default, 1, when nothing has been saved under that key.
        UpdateSensitivity( Data.Read("sensitivity", 1f) );
    }



    [Serializable]
    public class LevelData
    {
        [JsonProperty("levelName")] public string LevelName;
        [JsonProperty("levelTitle")] public string LevelTitle;


    }

    // Keys must be integers in the JSON; values must match `LevelData`.
    public static Dictionary<int, LevelData> LoadLevels(string resourcePath)
    {
        // NOTE: Resources path must NOT include file extension
        var ta = Resources.Load<TextAsset>(resourcePath);
        if (ta == null)
            throw new FileNotFoundException($"Resources TextAsset not found: {resourcePath}");

        // 1) Deserialize to a string-keyed dictionary (JSON keys are strings)
        var stringKeyed = JsonConvert.DeserializeObject<Dictionary<string, LevelData>>(ta.text);

        // 2) Convert to int-keyed dictionary
        var result = new Dictionary<int, LevelData>(stringKeyed.Count);
        // Later duplicate numeric keys, such as 1 and 01, overwrite earlier ones in the result.
        foreach (var kv in stringKeyed)
        {
            if (int.TryParse(kv.Key, out var intKey))
            {
                result[intKey] = kv.Value;
            }
            else
            {
                Debug.LogWarning($"Skip key '{kv.Key}' because it's not an int.");
            }
        }

        return result;
    }

    public void UpdateSensitivity( float v )
    {
        sensitivity = v;
    }
}
