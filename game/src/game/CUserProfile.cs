/*
 * Serializable player profile holding a difficulty, a name, a save flag and a string-to-int
 * settings dictionary. Missing keys read as 0, and writes replace any existing value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game
{
    /// <summary>
    /// Concrete closed type used as the field type of propertyDictionary.
    /// </summary>
    [System.Serializable]
    public class XmlSerializableDictionaryStringInt : XmlSerializableDictionary<string, int> { }

    [System.Serializable]
    public class CUserProfile
    {
        public DIFFICULTY_NAMES Difficulty;
        public bool IsUnsavable = true;
        public string User_name = "player";
        public XmlSerializableDictionaryStringInt propertyDictionary = new XmlSerializableDictionaryStringInt();

        /// <summary>
        /// A fresh profile seeds four settings and keeps IsUnsavable at its default of true.
        /// </summary>
        public CUserProfile()
        {
            propertyDictionary.Add("sound_volume", 50);
            propertyDictionary.Add("music_volume", 50);
            propertyDictionary.Add("isSystemCursor", 0);
            propertyDictionary.Add("isShowHint", 1);
        }

        /// <summary>
        /// Only the two volume values come from sample, read through its indexer. Cursor and hint
        /// go back to their defaults, and the copy is savable.
        /// </summary>
        public CUserProfile(CUserProfile sample)
        {
            propertyDictionary.Add("sound_volume", sample.propertyDictionary["sound_volume"]);
            propertyDictionary.Add("music_volume", sample.propertyDictionary["music_volume"]);
            propertyDictionary.Add("isSystemCursor", 0);
            propertyDictionary.Add("isShowHint", 1);

            IsUnsavable = false;
        }

        public int GetProperty(string _name)
        {
            // A missing key and a stored 0 both return 0.
            if (!propertyDictionary.ContainsKey(_name))
                return 0;
            return propertyDictionary[_name];
        }

        public void SetProperty(string _name, int _value)
        {
            // Remove followed by Add works as insert-or-overwrite, so the same key can be set
            // repeatedly.
            propertyDictionary.Remove(_name);
            propertyDictionary.Add(_name, _value);
        }

        public void showValues()
        {
            foreach (KeyValuePair<string, int> property in propertyDictionary)
            {
                Debug.Log(": " + property.Key + "   " + property.Value);
            }
        }

        public void removeAllProperty()
        {
            propertyDictionary.Clear();
        }
    }
}
