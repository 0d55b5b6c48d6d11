/*
 * Asset pairing a music clip with a file name string, created from the MusicTrackItem menu entry.
 */
using UnityEngine;

namespace game
{
    [CreateAssetMenu(fileName = "MusicTrackItem", menuName = "MusicTrackItem", order = 57)]
    public class MusicTrackItem : ScriptableObject
    {
        [SerializeField]
        public AudioClip MusicTrack;

        [SerializeField]
        public string Filename;
    }
}
