/*
 * Builds a playable list of music tracks with one toggle and one save button per track. The
 * toggles share a ToggleGroup that may be all off, and a dictionary maps each toggle to its clip.
 * Turning a toggle on pauses the scene music and plays its clip on a private AudioSource. When
 * that clip ends, Update switches the toggles to the next track, wrapping to the first. The save
 * button copies the track's mp3 from StreamingAssets/Music into GameController.AudioSavePath and
 * flashes a notice.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace game {
public class MusicListCe : MonoBehaviour {

	public List<MusicTrackItem> MusicTracks;
	public GameObject MusicTrackPrefab;

	public Text SaveText;

	/// <summary>
	/// Lets the toggle handlers find their clip; PlayNextTrack searches the values for the reverse
	/// lookup from clip to toggle.
	/// </summary>
	private readonly Dictionary<Toggle, AudioClip> _playTogglesToTrackDict = new Dictionary<Toggle, AudioClip>();
	
	private AudioSource _audioSource;
	/// <summary>
	/// True from a play until a stop through a toggle; Update reads a non-playing source while this
	/// is true as the clip reaching its end.
	/// </summary>
	private bool _isAudioUnpaused;
	
	private string _musicSourceDirectory;

	public void UploadTrack(MusicTrackItem track) {
		// CreateDirectory does nothing when the folder already exists, so this runs safely on
		// every save.
		Directory.CreateDirectory(GameController.AudioSavePath);

		string sourceFile = Path.Combine(_musicSourceDirectory, track.Filename + ".mp3");
		// The product name is prefixed to the file name: Filename "theme" under product "Game" is
		// saved as "Game theme.mp3".
		string destinationFile = Path.Combine(GameController.AudioSavePath, Application.productName + " " + Path.GetFileName(sourceFile));

		// An existing copy is left as it is and a missing source is skipped without error; the
		// notice is shown in either case.
		if(File.Exists(destinationFile) == false && File.Exists(sourceFile))
			File.Copy(sourceFile, destinationFile);

		ShowSaveText();
	}

	private void ShowSaveText() {
		// Stopping the running animation first means a second save within four seconds restarts
		// the full display time.
		SaveText.StopAllCoroutines();
		SaveText.StartCoroutine(AnimateSaveText());
	}

	private IEnumerator AnimateSaveText() {
		SaveText.enabled = false;
		// The short hidden gap makes a repeated save visibly blink instead of leaving the notice
		// steadily on.
		yield return new WaitForSeconds(0.1f);
		SaveText.enabled = true;

		yield return new WaitForSeconds(4);
		SaveText.enabled = false;
	}

	private void Awake() {
		_musicSourceDirectory = Path.Combine(Application.streamingAssetsPath, "Music");
		_audioSource = gameObject.AddComponent<AudioSource>();
		_audioSource.playOnAwake = false;
		
		GenerateMusicList();

		// The notice text is built once, with the save folder path as its parameter.
		SaveText.text = TextReplaceController.GetTextWithParameter("file_saved_to_folder", GameController.AudioSavePath);
	}
	private void GenerateMusicList() {
		ToggleGroup toggleGroup = gameObject.AddComponent<ToggleGroup>();
		// allowSwitchOff lets the playing toggle be turned off again, which stops the music with
		// no track selected.
		toggleGroup.allowSwitchOff = true;

		MusicTracks
			.ForEach(track => {
				GameObject listItemInstance = Instantiate(MusicTrackPrefab, transform);
				
				listItemInstance.GetComponentInChildren<Text>().text = track.Filename;
				
				Toggle playToggle = listItemInstance.GetComponentInChildren<Toggle>();
				// Each toggle handler captures its own playToggle, so one handler serves play and
				// stop for that row.
				_playTogglesToTrackDict[playToggle] = track.MusicTrack;
				playToggle.onValueChanged.AddListener(isOn => {
					if(isOn) OnPlayTogglePressed(playToggle);
					else OnPauseTogglePressed(playToggle);
				});
				playToggle.group = toggleGroup;
				
				Button uploadButton = listItemInstance.GetComponentInChildren<Button>();
				uploadButton.onClick.AddListener(() => UploadTrack(track));
			});
	}
	
	private void OnPlayTogglePressed(Toggle toggle) {
		CSoundManager.PauseSceneMusic();
		// The toggle's clip replaces the current one, so only one track plays at a time.
		_audioSource.clip = _playTogglesToTrackDict[toggle];
		_audioSource.Play();
		_isAudioUnpaused = true;
	}
	private void OnPauseTogglePressed(Toggle toggle) {
		AudioClip targetClip = _playTogglesToTrackDict[toggle];
		// Playback stops only when this toggle's clip is the one loaded, so a toggle turned off by
		// the group after another track has started leaves that track playing.
		if(_audioSource.clip == targetClip) {
			_audioSource.Stop();
			_isAudioUnpaused = false;
		}
	}

	private void OnEnable() {
		// The volume is copied from CSoundManager.musicVolume each time the list is enabled, not
		// followed while it is open.
		_audioSource.volume = CSoundManager.musicVolume;
	}
	private void OnDisable() {
		// Turning every toggle off runs the stop handler for the playing clip before the scene
		// music resumes.
		foreach(Toggle toggle in _playTogglesToTrackDict.Keys)
			toggle.isOn = false;
		CSoundManager.ContinueSceneMusic();
	}
	private void OnDestroy() {
		CSoundManager.StartSceneMusic();
	}

	private void Update() {
		if(_audioSource.isPlaying == false && _isAudioUnpaused)
			PlayNextTrack();
	}
	private void PlayNextTrack() {
		AudioClip currentTrack = _audioSource.clip;
		// The current toggle is turned off before the next one goes on; with a single track the
		// next index wraps to the same toggle, so the clip is stopped and played again from the
		// start.
		_playTogglesToTrackDict.FirstOrDefault(x => x.Value == currentTrack).Key.isOn = false;

		// FindIndex gives -1 when the clip is not in the list, which leads to index 0; with 3
		// tracks, index 2 becomes 3 and wraps to 0.
		int nextTrackIndex = (MusicTracks.FindIndex(trackItem => trackItem.MusicTrack == currentTrack) + 1);
		if(nextTrackIndex >= MusicTracks.Count) nextTrackIndex = 0;
		AudioClip nextTrack = MusicTracks[nextTrackIndex].MusicTrack;

		_playTogglesToTrackDict.FirstOrDefault(x => x.Value == nextTrack).Key.isOn = true;
	}

}
}
