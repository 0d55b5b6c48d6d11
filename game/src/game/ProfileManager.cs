/*
 * A persistent singleton that owns the current CUserProfile and a static string dictionary stored
 * in an XML file named common_settings. Initialize must run first: it loads that dictionary, then
 * the first instance survives scene loads and loads the profile named by last_player_name, while
 * later instances destroy themselves. Static accessors reach the profile through Instance and key
 * per-difficulty settings by suffixing the difficulty name. Profiles are written to files named
 * after User_name on save and on quit.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game
{
    public class ProfileManager : MonoBehaviour
    {
        /// <summary>
        /// Set only by Initialize; static members that read Instance need it to have run.
        /// </summary>
        private static ProfileManager Instance;
        private static bool isInstance = false;

        private static string playerPrefsName = "common_settings";

        public static bool isExist()
        {
            return isInstance;
        }

        public void Initialize()
        {
            // Runs for every instance, so a duplicate also reloads the shared dictionary before it
            // destroys itself.
            InstansePlayerPrefs();
            if (!isInstance)
            {
                isInstance = true;
                DontDestroyOnLoad(gameObject);
                Instance = this;
                // Falls back to "New Player" when no name is stored; if that file does not load,
                // the default profile stays in place.
                loadProfile(GetString("last_player_name", "New Player"));
            }
            else
            {
                if (Instance != this)
                {
                    Destroy(this.gameObject);
                }
            }
        }

        private static void InstansePlayerPrefs()
        {
            READ_PROFILE_RESULT rezult;
            // Any result other than SUCCEED leaves an empty dictionary, so reads return their
            // defaults.
            playerPrefs = XmlConfigHandler.LoadFromFile<XmlSerializableDictionary<string, string>>(playerPrefsName, out rezult);

            if (rezult != READ_PROFILE_RESULT.SUCCEED)
            {
                Debug.Log("PrefsUnfounded");
                playerPrefs = new XmlSerializableDictionary<string, string>();
            }
        }

        public static XmlSerializableDictionary<string, string> playerPrefs;

        /// <summary>
        /// Replaces any existing value and rewrites the whole file on every call.
        /// </summary>
        public static void SetString(string key, string value)
        {
            if (playerPrefs.ContainsKey(key))
                playerPrefs.Remove(key);
            playerPrefs.Add(key, value);
            XmlConfigHandler.SaveToFile(playerPrefsName, playerPrefs);
        }

        /// <summary>
        /// A missing key, an empty value or a null dictionary all return defaultValue. TryGetValue
        /// sets value to null on a miss, and the last line turns that back into the default.
        /// </summary>
        public static string GetString(string key, string defaultValue = "")
        {
            var value = defaultValue;
            if (playerPrefs == null) return value;
            playerPrefs.TryGetValue(key, out value);
            return !string.IsNullOrEmpty(value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // The stored text must parse as an int; otherwise int.Parse throws a FormatException.
            return int.Parse(GetString(key, defaultValue.ToString()));
        }

        public static bool HasKey(string key)
        {
            return playerPrefs.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            playerPrefs.Remove(key);
            XmlConfigHandler.SaveToFile(playerPrefsName, playerPrefs);
        }

        /// <summary>
        /// A default profile is unsavable, so SaveProfile does nothing until a profile is loaded
        /// from file or createProfile runs.
        /// </summary>
        CUserProfile current_profile = new CUserProfile();


//получение и установка общих параметров
        public DIFFICULTY_NAMES Difficulty
        {
            set { Instance.current_profile.Difficulty = value; }
            get { return Instance.current_profile.Difficulty; }
        }

        public static string GetCurrentProfileName()
        {
            return Instance.current_profile.User_name;
        }

        public static DIFFICULTY_NAMES CurrentProfileDifficulty
        {
            set { Instance.current_profile.Difficulty = value; }
            // Only the getter guards against a missing Instance, returning NORMAL in that case.
            get { return Instance == null ? DIFFICULTY_NAMES.NORMAL : Instance.current_profile.Difficulty; }
        }


//получение и установка настроек профиля. Типы:локальный по сложности
        public static int GetProperty(string name)
        {
            // For example, "score" at NORMAL difficulty reads the key "scoreNORMAL"; a missing key
            // gives 0.
            return Instance.current_profile.GetProperty(name + Instance.current_profile.Difficulty.ToString());
        }

        public static void SetProperty(string name, int value)
        {
            Instance.current_profile.SetProperty(name + Instance.current_profile.Difficulty.ToString(), value);
        }

        public static int GetCommonProperty(string name)
        {
            return Instance.current_profile.GetProperty(name);
        }

        public static void SetCommonProperty(string name, int value)
        {
            Instance.current_profile.SetProperty(name, value);
        }


        public static void DeleteAllProperty()
        {
            Debug.Log("All property in profile \"" + Instance.current_profile.User_name + "\" has been deleted!!!");
            Instance.current_profile.removeAllProperty();
        }


        public static READ_PROFILE_RESULT checkProfile(string profile_name)
        {
            return XmlConfigHandler.CheckProfile(profile_name);
        }

        public static READ_PROFILE_RESULT loadProfile(string profile_name)
        {
            READ_PROFILE_RESULT rezult;
            CUserProfile profileTemp = XmlConfigHandler.LoadFromFile<CUserProfile>(profile_name, out rezult);
            // A failed load keeps the current profile but still reports the result.
            if (profileTemp != null)
                Instance.current_profile = profileTemp;
            return rezult;
        }

        public static void SaveProfile()
        {
            if (Instance.current_profile.IsUnsavable) return;
            XmlConfigHandler.SaveToFile(Instance.current_profile.User_name, Instance.current_profile);
        }

        public static void deleteProfile(string name)
        {
            XmlConfigHandler.DeleteFile(name);
            // Deleting the active profile's file also marks the profile unsavable, so quitting
            // does not write it back.
            if (Instance.current_profile.User_name == name)
                Instance.current_profile.IsUnsavable = true;
        }

        public static void createProfile(string name)
        {
            // The copy keeps the current volumes and resets the other two settings. It is saved
            // under the new name and then read back from that file.
            Instance.current_profile = new CUserProfile(Instance.current_profile);
            Instance.current_profile.User_name = name;
            Instance.current_profile.IsUnsavable = false;
            SaveProfile();
            loadProfile(name);
        }

        void OnApplicationQuit()
        {
            // Both files are written on quit; the profile is written only if it is savable.
            SaveProfile();
            XmlConfigHandler.SaveToFile(playerPrefsName, playerPrefs);
        }
    }
}
