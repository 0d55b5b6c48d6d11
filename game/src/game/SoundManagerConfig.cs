/*
 * Asset of audio clips for the sound manager: main menu music, a list of setting sounds, button
 * click and hover sounds, and two gameplay cues.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game
{
    [CreateAssetMenu(fileName = "SoundManagerConfig", menuName = "SoundManager Config", order = 53)]
    public class SoundManagerConfig : ScriptableObject
    {
        public AudioClip MainMenu;
        public List<AudioClip> SettingSounds;
        public AudioClip ButtonClickClip;
        public AudioClip ButtonPointerEnter;
        public AudioClip StartWorkingObject;
        public AudioClip EndCookingFood;
    }
}
