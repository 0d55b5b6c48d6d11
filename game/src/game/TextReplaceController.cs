using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

namespace game
{
    // The game's texts in the build's language, from StreamingAssets/strings_*.xml:
    // <resources><string name="key">text</string>...</resources>
    public class TextReplaceController : MonoBehaviour
    {
        public static bool isInstance { get; private set; }

        /// <summary>
        /// Static and shared: it is cleared on every Awake, so a missing strings file leaves no
        /// texts at all.
        /// </summary>
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        private static CultureInfo culture = CultureInfo.InvariantCulture;

        private static readonly Dictionary<BUILD_LANG, string> LangToCultureMap = new Dictionary<BUILD_LANG, string>()
        {
            { BUILD_LANG.ENG, "en-US" },
            { BUILD_LANG.RUS, "ru-RU" },
            { BUILD_LANG.DCH, "de-DE" },
            { BUILD_LANG.KOR, "ko-KR" },
        };

        private void Awake()
        {
            BUILD_LANG lang = GameController.Config.BuildLanguage;
            string path = Path.Combine(Application.streamingAssetsPath, GameControllerConfig.LangToDictionaryFileMap[lang]);

            texts.Clear();
            // Without the file, every key stands for itself, and numbers keep the culture from
            // before.
            isInstance = File.Exists(path);
            if (!isInstance)
            {
                Debug.Log("Strings file not found: " + path);
                return;
            }
            foreach (XElement str in XDocument.Load(path).Root.Elements("string"))
            {
                // A later string with the same name replaces an earlier one.
                texts[(string)str.Attribute("name")] = str.Value;
            }
            // Every build language used needs an entry in LangToCultureMap, or this throws.
            culture = CultureInfo.GetCultureInfo(LangToCultureMap[lang]);
        }

        // a key without a text stands for itself
        public static string GetTextByKey(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }

        public static string GetTextWithParameter(string key, object param)
        {
            // The text for key must use {0} for the parameter.
            return string.Format(GetTextByKey(key), param);
        }

        // the number on a level's map button: standard levels 1..66, extra 101.. and collections 1001.. count from 1
        public static string GetShortLevelName(int level)
        {
            // For example, 12 gives "12", 112 gives "12" and 1003 gives "3".
            return (level % 100).ToString();
        }

        public static string GetLevelName(int level)
        {
            // Every level above 100, whether extra or collection, uses the bonus name.
            return GetTextWithParameter(level > 100 ? "BonusLevelName" : "LevelName", GetShortLevelName(level));
        }

        public static string GetCulturedNumber(int number)
        {
            // Group separators and no decimals: 12345 gives "12,345" in en-US and "12.345" in
            // de-DE.
            return number.ToString("N0", culture);
        }
    }
}
