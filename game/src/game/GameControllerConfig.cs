/*
 * Build settings asset holding build type flags, a cursor texture, a language and a Steam API
 * switch. Static helpers map a language to its strings file and its logo file name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    [CreateAssetMenu(fileName = "GameControllerConfig", menuName = "GameController Config", order = 52)]
    public class GameControllerConfig : ScriptableObject
    {
        [SerializeField, EnumFlags]
        public BUILDS_TYPE _buildsType;

        [SerializeField]
        public Texture2D _gameCursor;

        [SerializeField]
        public BUILD_LANG BuildLanguage;

        public static Dictionary<BUILD_LANG, string> LangToDictionaryFileMap = new Dictionary<BUILD_LANG, string>()
        {
            { BUILD_LANG.ENG, "strings_en.xml" },
            { BUILD_LANG.RUS, "strings_ru.xml" },
            { BUILD_LANG.DCH, "strings_de.xml" },
            { BUILD_LANG.KOR, "strings_kr.xml" },
        };

        public bool IsSteamApiEnabled;

        /// <summary>
        /// Builds "logo", adds "_CE" for collector builds, then adds a language suffix: collector
        /// RUS gives "logo_CE_RUS.png". ENG, KOR and any other language fall back to "_ENG".
        /// </summary>
        public static string GetLogoFileNameByLang(BUILD_LANG lang, bool isCollectors)
        {
            string res = "logo";

            if (isCollectors)
                res += "_CE";

            switch (lang)
            {
                case BUILD_LANG.RUS:
                    res += "_RUS";
                    break;
                case BUILD_LANG.DCH:
                    res += "_DCH";
                    break;
                default:
                    res += "_ENG";
                    break;
            }
            return res + ".png";
        }
    }
}
