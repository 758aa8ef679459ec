using LB_Utility.Singletons;
using LB_Utility.Unity;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace ELLEDEX.SaveLoad
{
    /// <summary>
    /// Keeps the game settings by key in memory and writes them as one JSON file to the persistent
    /// data folder. Values read back from the file keep their JSON form until a loader asks for them
    /// with a type.
    /// </summary>
    public class SaveLoadManager : MonoBehaviourSingleton<SaveLoadManager>
    {
        private const string c_strGameSettingsFileName = "GameSettings.json";

        private Dictionary<string, object> m_dictGameSettings = new Dictionary<string, object>();

        public PromotionItemUnlocker PromotionItemUnlocker { get; } = new PromotionItemUnlocker();

        private static string strGameSettingsPath => Path.Combine(Application.persistentDataPath, c_strGameSettingsFileName);

        protected override void Awake()
        {
            base.Awake();
            LoadGameSettingsFromStorage();
        }

        private void LoadGameSettingsFromStorage()
        {
            if (!File.Exists(strGameSettingsPath))
            {
                return;
            }

            Dictionary<string, JsonElement> dictStored = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(strGameSettingsPath));
            foreach (KeyValuePair<string, JsonElement> entry in dictStored)
            {
                m_dictGameSettings[entry.Key] = entry.Value;
            }
            DebugHelper.Log($"Loaded {dictStored.Count} game settings from {strGameSettingsPath}", LogPrefix.SaveLoad);
        }

        public static void SaveGameSettingsToStorage()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(strGameSettingsPath, JsonSerializer.Serialize(Instance.m_dictGameSettings, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static void SaveGameSettingValue<T>(string _strKey, T _value)
        {
            Instance.m_dictGameSettings[_strKey] = _value;
        }

        /// <summary>
        /// Returns the default for a key that was never written.
        /// </summary>
        public T LoadGameSettingsDataWithKey<T>(string _strKey, T _defaultValue)
        {
            if (!m_dictGameSettings.TryGetValue(_strKey, out object value))
            {
                return _defaultValue;
            }

            if (value is JsonElement jsonElement)
            {
                // Converted once, so later loads return the same instance.
                value = jsonElement.Deserialize<T>();
                m_dictGameSettings[_strKey] = value;
            }

            return (T)value;
        }

        public static float fLoadGameSettingFloat(string _strKey, float _fDefaultValue) => Instance.LoadGameSettingsDataWithKey(_strKey, _fDefaultValue);
        public static int iLoadGameSettingInt(string _strKey, int _iDefaultValue) => Instance.LoadGameSettingsDataWithKey(_strKey, _iDefaultValue);
        public static bool bLoadGameSettingBool(string _strKey, bool _bDefaultValue) => Instance.LoadGameSettingsDataWithKey(_strKey, _bDefaultValue);
    }
}
