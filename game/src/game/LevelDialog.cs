/*
 * Asset holding a level's dialog sprites. GetLevelIndex parses the second underscore-separated
 * part of the asset name, so "Dialog_12" gives 12.
 */
using UnityEngine;
using game;

namespace game
{
    [CreateAssetMenu(fileName = "LevelDialog", menuName = "LevelDialog", order = 60)]
    public class LevelDialog : ScriptableObject
    {
        [SerializeField]
        public Sprite[] DialogSprites;

        public int GetLevelIndex()
        {
            return int.Parse(name.Split(new[] { '_' })[1]);
        }
    }
}
