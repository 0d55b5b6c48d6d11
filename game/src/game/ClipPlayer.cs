/*
 * Plays one clip through CSoundManager whenever the object is enabled or Play is called. Without a
 * clip, Awake destroys the component and returns before adding its own AudioSource.
 */
using UnityEngine;

namespace game
{
    [RequireComponent(typeof(AudioSource))]
    public class ClipPlayer : MonoBehaviour
    {
        [SerializeField]
        private AudioClip Clip;

        [SerializeField]
        private bool IsPlayOnEnabled = true;

        private AudioSource _audioSource;
        
        void Awake()
        {
            if(Clip == null)
            {
                Destroy(this);
                return;
            }
            _audioSource = gameObject.AddComponent<AudioSource>();
        }

        void OnEnable()
        {
            if(IsPlayOnEnabled)
            {
                Play();
            }
        }

        public void Play()
        {
            CSoundManager.StartSound(this, _audioSource, Clip, 0f);
        }
    }
}
