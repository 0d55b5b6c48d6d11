/*
 * Inspector-editable award definition asset holding a key, a resource string, a needed count and a
 * sprite, created from the AwardItem asset menu.
 */
using UnityEngine;
using game;

namespace game
{
    [CreateAssetMenu(fileName = "AwardItem", menuName = "AwardItem", order = 58)]
    public class AwardItem : ScriptableObject
    {
        [SerializeField]
        public string Key;

        [SerializeField]
        public string Resource;

        [SerializeField]
        public int NeedCount;

        [SerializeField]
        public Sprite Image;
    }
}
