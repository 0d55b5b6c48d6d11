/*
 * Asset holding a sprite list, created from the LevelDescription asset menu entry.
 */
using UnityEngine;
using game;

namespace game
{
    [CreateAssetMenu(fileName = "LevelDescription", menuName = "LevelDescription", order = 59)]
    public class LevelTask : ScriptableObject
    {
        [SerializeField]
        public Sprite[] Images;
    }
}
