using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace game
{
    // Scene music (the main menu's clip in menus, the setting's clip in levels) at the music volume,
    // sounds at the sound volume.
    public class CSoundManager : MonoBehaviour
    {
        private static CSoundManager Instance;
        private static SoundManagerConfig config;

        public static float musicVolume { get; private set; }
        private static float soundVolume;

        private AudioSource musicSource;
        private AudioSource buttonSource;

        private void Awake()
        {
            Instance = this;
            config = Resources.Load<SoundManagerConfig>("SoundManagerConfig");
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.loop = true;
            buttonSource = gameObject.AddComponent<AudioSource>();

            // Stored as percent, so 75 becomes 0.75.
            SetMusicVolume(ProfileManager.GetCommonProperty("music_volume") / 100f);
            SetSoundVolume(ProfileManager.GetCommonProperty("sound_volume") / 100f);

            // Music is chosen again on each scene load. OnDestroy removes the handler, so a
            // destroyed manager is not called.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
            StartSceneMusic();
        }

        private void OnDestroy()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            StartSceneMusic();
        }

        public static SoundManagerConfig GetSoundManagerConfig()
        {
            return config;
        }

        public static void StartSceneMusic()
        {
            if (!Instance)
                return;

            // Any scene whose name contains "evel" counts as a level, whether it starts Level or
            // level.
            bool isLevel = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("evel");
            AudioClip clip = isLevel ? config.SettingSounds[GameController.CurrentSettingIndex] : config.MainMenu;
            AudioSource source = Instance.musicSource;
            // A clip that is already playing is not restarted, so music carries on across scenes
            // that share it.
            if (source.clip == clip && source.isPlaying)
                return;

            source.clip = clip;
            source.volume = musicVolume;
            source.Play();
        }

        public static void PauseSceneMusic()
        {
            if (Instance)
                Instance.musicSource.Pause();
        }

        public static void ContinueSceneMusic()
        {
            if (Instance)
                Instance.musicSource.UnPause();
        }

        public static void SetMusicVolume(float volume)
        {
            musicVolume = volume;
            // The volume is stored even with no manager, and it is applied when music next starts.
            if (Instance)
                Instance.musicSource.volume = volume;
        }

        public static void SetSoundVolume(float volume)
        {
            // Read only when a clip starts, so clips already playing keep their volume.
            soundVolume = volume;
        }

        // plays the clip on the source after the delay; the wait belongs to the owner and ends with it
        public static void StartSound(MonoBehaviour owner, AudioSource source, AudioClip clip, float delay = 0f)
        {
            if (source == null || clip == null)
                return;
            owner.StartCoroutine(PlayAfterDelay(source, clip, delay));
        }

        private static IEnumerator PlayAfterDelay(AudioSource source, AudioClip clip, float delay)
        {
            if (delay > 0f)
                yield return new WaitForSeconds(delay);
            source.clip = clip;
            // Read when the delay ends, not when the sound was asked for.
            source.volume = soundVolume;
            source.Play();
        }

        // a button's sound is the manager's own, so it outlives a scene that the button leaves
        public static void StartButtonSound(AudioClip clip)
        {
            if (Instance)
                StartSound(Instance, Instance.buttonSource, clip);
        }

        public static void ButtonClick()
        {
            if (Instance)
                StartButtonSound(config.ButtonClickClip);
        }

        public static void ButtonPointerEnter()
        {
            if (Instance)
                StartButtonSound(config.ButtonPointerEnter);
        }
    }
}
