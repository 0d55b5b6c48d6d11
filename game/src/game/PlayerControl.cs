/*
 * Runs the player-profile selection panel. Player names are stored in ProfileManager under
 * "PlayerName" plus an index from 0, checked on load, and shown in a fixed set of text slots; the
 * selected slot gets a white background. Start opens the panel, loads the last used profile and
 * closes the panel if that load succeeded. Create, delete and select keep the name list, the
 * stored keys and the slots in step. A player or difficulty change leaves NotChangedPlayer false,
 * so disabling the panel then reloads the main menu scene.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Text;

namespace game {
public class PlayerControl : MonoBehaviour {

    private readonly string key = "PlayerName";
    /// <summary>
    /// Sentinel stored as last_player_name when no player is chosen; SafetyLoadProfile treats it as
    /// no player and moves on to creation.
    /// </summary>
    private readonly string defaultValue = "%#$!";

    public List<Text> textFields;
    public Panel deletePanel;

    public Panel createPanel;
    public Button createPanelCanselButton;
    public Button createPanelOkButton;

    public Panel mesagePanel;
    public InputField inputField;
    public Text messageField;
	public List<Toggle> modeButtons;

	public Text playerNameOnButton;
	public Button CreateButton;


    private List<string> playersNames;
    /// <summary>
    /// Indexes both playersNames and textFields; it can equal playersNames.Count when no name
    /// matched in FindActiveIndex.
    /// </summary>
    private int activeIndex;
    private Panel self;


	/// <summary>
	/// Set while SetActivModeButtons changes the toggles, so their change callbacks do not write a
	/// difficulty back to the profile.
	/// </summary>
	private bool flagNotReSetDifficulty;
    private bool NotChangedPlayer;


    private void OnEnable() {
        self = GetComponent<Panel>();
        inputField.text = "";
        // Reset on each enable so that only a change made during this visit triggers the scene
        // reload in OnDisable.
        NotChangedPlayer = true;
    }

    private void OnDisable() {
        if(!NotChangedPlayer) SceneManager.Instance.MoveToScene("MainMenuScene", true);
    }

    private void Start() {
        Panel panel = gameObject.GetComponent<Panel>();
        panel.Open();
        LoadPlayersName();

        string UserNameAcceptedChars = TextReplaceController.GetTextByKey("UserNameAcceptedChars");
        inputField.onValidateInput += delegate (string input, int charIndex, char addedChar) {
            // Any character missing from the localized accepted-characters string is returned as
            // '\0', which the InputField drops.
            return UserNameAcceptedChars.IndexOf(addedChar) < 0 ? '\0' : addedChar;
        };

        transform.localPosition = Vector3.zero;
        string last_name = ProfileManager.GetString("last_player_name", defaultValue);
        bool is_load = SafetyLoadProfile(last_name);

        // Selecting the active player loads its profile again but sets NotChangedPlayer to false,
        // so the next line resets it and start-up alone does not cause a reload.
        if(playersNames.Count > 0) 
            SelectActivePlayer(false);

        NotChangedPlayer = true;

        // Only a successful load of the last player closes the panel; otherwise it stays open so a
        // player can be chosen or created.
        if(is_load && panel.IsCurrent) panel.Close();

        ReloadPlayerName();
    }

    public void ReloadPlayerName() {
        string current_player_name = ProfileManager.GetCurrentProfileName();
        // With no players the welcome text gets an empty name, whatever profile name
        // ProfileManager still reports.
        if(playersNames.Count <= 0) current_player_name = "";

        playerNameOnButton.text = TextReplaceController.GetTextWithParameter("MainMenu_WelcomeTxt", current_player_name);
    }

    private bool SafetyLoadProfile(string profileName) {
        bool is_load_main_profile = TryLoadProfile(profileName);
        GameController.setSystemCursor(ProfileManager.GetCommonProperty("isSystemCursor") == 1);

        if(defaultValue == profileName) {
            // For the sentinel name the message panel is closed and creation is offered instead.
            mesagePanel.Close();
            ActivateCreatePanelIfNeeded();
        } else if(mesagePanel.IsCurrent) {
            // If the corrupted-save message from LoadPlayersName is showing, Escape cannot close
            // it and its button opens the create panel next.
            mesagePanel.IsIgnoreEsc = true;
            mesagePanel.GetComponentInChildren<Button>().onClick.AddListener(ActivateCreatePanelIfNeeded);
        }

        FindActiveIndex(profileName);
        // A name that is not found sets the index to the list count; e.g. with 2 players the index
        // becomes 2, and this line moves it to 0.
        if(activeIndex >= playersNames.Count) SetActiveIndex(0);

        // The stored volumes are integers divided by 100, so 75 becomes 0.75.
        CSoundManager.SetMusicVolume((ProfileManager.GetCommonProperty("music_volume") / 100f));
        CSoundManager.SetSoundVolume((ProfileManager.GetCommonProperty("sound_volume") / 100f));

        SetActivModeButtons((int)ProfileManager.CurrentProfileDifficulty);

        return is_load_main_profile;
    }

    private void LoadPlayersName() {
        playersNames = new List<string>();
        int countCorupted = 0;

        StringBuilder val_corupted = new StringBuilder();

        // Keys are read from index 0 upward, and the scan stops at the first missing index.
        for(int i = 0; ProfileManager.HasKey(key + i); i++) {
            string val = ProfileManager.GetString(key + i, "");
            READ_PROFILE_RESULT res = ProfileManager.checkProfile(val);

            if(res == READ_PROFILE_RESULT.OK) playersNames.Add(val);
            else {
                Debug.Log(res);
                countCorupted++;
                val_corupted.Append(", ");
                val_corupted.Append(val);

                // Bad profiles are deleted at once, and FillPlayersName then rewrites the keys so
                // the remaining names get consecutive indices.
                ProfileManager.deleteProfile(val);
            }
        }

        if(countCorupted != 0) {
            // Drops the leading ", " so the names read "a, b".
            val_corupted.Remove(0, 2);
            string locError = countCorupted > 1 ? "ErrorSaveGameMessageSeveral" : "ErrorSaveGameMessageSingle";
            ActivateMessagePanel(locError, val_corupted.ToString());
        }

        if(activeIndex >= playersNames.Count && activeIndex > 0) SetActiveIndex(playersNames.Count - 1);
        if(activeIndex < 0) activeIndex = 0;

        FillPlayersName();
        // The Create button is shown only while a free slot remains.
        CreateButton.gameObject.SetActive(playersNames.Count < textFields.Count);
    }

    private void FindActiveIndex(string searchName) {
        for(int i = 0; i < playersNames.Count; i++) {
            if(playersNames[i] == searchName) {
                SetActiveIndex(i);
                return;
            }
        }
        SetActiveIndex(playersNames.Count);
    }

    private void SetActiveIndex(int index) {
        // Indices past the slot count are ignored, so the previous selection and highlight stay as
        // they were.
        if(index >= textFields.Count) return;

        textFields[activeIndex].transform.parent.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        activeIndex = index;
        textFields[activeIndex].transform.parent.GetComponent<Image>().color = Color.white;

        // The delete confirmation header shows the selected slot's text.
        deletePanel.transform.Find("PanelSmall").Find("Header").GetComponent<Text>().text = textFields[activeIndex].text;
    }

    private void FillPlayersName() {
        for(int i = 0; i < playersNames.Count; i++) {
            ProfileManager.DeleteKey(key + i);

            textFields[i].text = playersNames[i];
            ProfileManager.SetString(key + i, playersNames[i]);
            textFields[i].transform.parent.gameObject.SetActive(true);
        }

        for(int i = playersNames.Count; i < textFields.Count; i++) {
            // Keys past the list are cleared so a shortened list leaves no old names for the next
            // LoadPlayersName to read.
            ProfileManager.DeleteKey(key + i);

            textFields[i].text = "";
            textFields[i].transform.parent.gameObject.SetActive(false);
        }
        ProfileManager.SaveProfile();
    }

    public void ButtonClick(int index) {
        if(!self.IsCurrent) return;
        // A click on an empty slot selects the last player instead.
        if(index >= playersNames.Count) index = playersNames.Count - 1;

        SetActiveIndex(index);
    }

    public void ActivateCreatePanelIfNeeded() {
        // The panel opens only when no players exist; otherwise this call closes it.
        ActivateCreatePanel(playersNames.Count <= 0);
        // Runs after ActivateCreatePanel cleared the field, so the localized default name is what
        // remains.
        inputField.text = TextReplaceController.GetTextByKey("DefaultPlayerName");
    }

    public void ActivateCreatePanel(bool isActivate) {
        if(isActivate) {
            createPanel.Open();
            inputField.text = "";
            inputField.ActivateInputField();

            // With no players, Cancel is disabled and Escape ignored, so the user must create one.
            createPanelCanselButton.interactable = playersNames.Count > 0;
            createPanel.IsIgnoreEsc = playersNames.Count <= 0;

            OnTextChange();
        } else {
            createPanel.IsIgnoreEsc = false;
            createPanel.Close();
        }
    }

    public void OnTextChange() {
        createPanelOkButton.interactable = (inputField.text.Length > 0);

        //если имя занято
        for(int i = 0; i < playersNames.Count; i++) {
            // Names are compared ignoring case, so "abc" blocks "ABC".
            if(playersNames[i].ToLower() == inputField.text.ToLower())
                createPanelOkButton.interactable = false;
        }
    }

    public void CreateNewPlayer() {
        string name = inputField.text;
        if(name == "" || playersNames.Contains(name)) return;

        if(playersNames.Count < textFields.Count) {
            // The new name's slot is selected before it is added; the old count becomes the new
            // entry's index.
            SetActiveIndex(playersNames.Count);
            playersNames.Add(name);
            FillPlayersName();
            ProfileManager.createProfile(name);

            ProfileManager.SetString("last_player_name", name);

            // Loads and applies the new profile without closing the panel.
            SelectActivePlayer(false);
        }

        ActivateCreatePanel(false);
        CreateButton.gameObject.SetActive(playersNames.Count < textFields.Count);

        inputField.text = "";
    }

    public void DeleteActivePlayer() {
        if(activeIndex >= playersNames.Count) return;

        string name = playersNames[activeIndex];
        playersNames.RemoveAt(activeIndex);
        // When the last entry is removed the selection moves up one; otherwise the same index now
        // points at the following name.
        if(activeIndex >= playersNames.Count && playersNames.Count > 0) SetActiveIndex(activeIndex - 1);
        FillPlayersName();

        ProfileManager.deleteProfile(name);


        if(playersNames.Count > 0) {
            SelectActivePlayer(false);
            CreateButton.gameObject.SetActive(playersNames.Count < textFields.Count);
        } else {
            // With no players left the sentinel is stored, so the next Start goes straight to
            // creation.
            ProfileManager.SetString("last_player_name", defaultValue);

            playerNameOnButton.text = "";
            ActivateCreatePanelIfNeeded();
        }
    }

    public void SelectActivePlayer(bool need_close_panel = true) {
        if(activeIndex >= playersNames.Count) return;

        NotChangedPlayer = false;
        string name = playersNames[activeIndex];
        bool is_load = SafetyLoadProfile(name);

        // A failed load deletes both the profile and its list entry.
        if(!is_load) DeleteActivePlayer();

        if(need_close_panel) ClosePanel();

        ReloadPlayerName();
    }

    public void ClosePanel() {
        GetComponent<Panel>().Close();
    }

    public void ActivateMessagePanel(string mesage, string param = "") {
        mesagePanel.Open();
        if(param == "") messageField.text = TextReplaceController.GetTextByKey(mesage);
        else messageField.text = TextReplaceController.GetTextWithParameter(mesage, param);
    }

    private bool TryLoadProfile(string name) {
        READ_PROFILE_RESULT res = ProfileManager.loadProfile(name);
        // Only a missing file or a hash mismatch counts as a failure; any other result is treated
        // as loaded.
        if(res == READ_PROFILE_RESULT.FILE_NOT_FOUND || res == READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH) {
            ProfileManager.deleteProfile(name);

            ProfileManager.DeleteKey("last_player_name");
            return false;
        }

        ProfileManager.SaveProfile();

        ProfileManager.SetString("last_player_name", name);
        return true;
    }

	public void SetActivModeButttonsCurentDifficulty() {
		SetActivModeButtons((int)ProfileManager.CurrentProfileDifficulty);
	}
	
	private void SetActivModeButtons(int index) {
		flagNotReSetDifficulty = true;
		// A toggle's index equals the integer value of its DIFFICULTY_NAMES entry.
		modeButtons[index].isOn = true;
		for(int i = 0; i < modeButtons.Count; i++) {
			if(index != i)
				modeButtons[i].isOn = false;
		}
		flagNotReSetDifficulty = false;
	}

	public void ReSetDifficulty(int difficulty) {
		if(flagNotReSetDifficulty) return;

		NotChangedPlayer = false;

		ProfileManager.CurrentProfileDifficulty = (DIFFICULTY_NAMES)difficulty;
		ProfileManager.SaveProfile();

		// With a single player, choosing a difficulty also closes the panel.
		if(playersNames.Count == 1)
			ClosePanel();
	}

	public void ReSetDifficultyByButtons() {
		if(flagNotReSetDifficulty) return;

		NotChangedPlayer = false;

		// The first toggle that is on wins; if none is on, difficulty 0 is used.
		int nedDifficulty = 0;
		for(int i = 0; i < modeButtons.Count; i++) {
			if(modeButtons[i].isOn) {
				nedDifficulty = i;
				break;
			}
		}

		ProfileManager.CurrentProfileDifficulty = (DIFFICULTY_NAMES)nedDifficulty;
		ProfileManager.SaveProfile();
	}
	
}
}
