/*
 * Runs a two-sided conversation, alternating lines between a left and a right panel. Start finds
 * the panel widgets and loads a LevelDialog asset for the current level number. MainStart checks
 * the sprites and the text key. ShowNextString shows numbered lines and pauses the game with a
 * time scale of 0 until Next is called. HidePanel restores the time scale and closes the dialog
 * when a numbered key has no text or an input is missing.
 */
using UnityEngine;

using UnityEngine.UI;

namespace game
{
    public class Dialog : Panel
    {
        GameObject LeftPanel, RightPanel;
        Image PersLeft, PersRight;
        Text TextLeft, TextRight, NameLeft, NameRight;
        Sprite[] persSprites;

         private readonly int maxLength = 150;

        string strings_key;
        int current_string;
        string textPart;
        bool isLeftActiv = true;

        AudioSource audioSource;

        public AudioClip WriteClip;

        void Start()
        {
            LeftPanel = transform.Find("left_panel").gameObject;
            RightPanel = transform.Find("right_panel").gameObject;

            PersLeft = LeftPanel.transform.Find("pers").GetComponent<Image>();
            PersRight = RightPanel.transform.Find("pers").GetComponent<Image>();

            TextLeft = LeftPanel.transform.GetComponentInChildren<Text>();
            TextRight = RightPanel.transform.GetComponentInChildren<Text>();

            // The speech label is the first Text under each panel and the name label is the
            // second, so the child order in the hierarchy matters.
            NameLeft = LeftPanel.transform.GetComponentsInChildren<Text>()[1];
            NameRight = RightPanel.transform.GetComponentsInChildren<Text>()[1];

            LevelDialog levelDialog = Resources.Load<LevelDialog>(string.Format("LevelDialogs/LevelStartDialog_{0}", GameController.CurrentLevelNumber));
            if (levelDialog == null)
            {
                HidePanel();
            }
            else
            {
                // Line keys are this prefix plus a counter that starts at 1; for level 3 they are
                // Dialog_Start_3_1, Dialog_Start_3_2 and so on.
                MainStart(levelDialog.DialogSprites, string.Format("Dialog_Start_{0}_", GameController.CurrentLevelNumber), true);
            }
        }

        public void MainStart(Sprite[] _persSprites, string _strings_key, bool _isLeftActiv)
        {
            audioSource = this.gameObject.AddComponent<AudioSource>();

            persSprites = _persSprites;
            if (persSprites == null)
            {
                persSprites = new Sprite[0];
            }

            strings_key = _strings_key;

            if (strings_key == null)
            {
                strings_key = "";
            }
            isLeftActiv = _isLeftActiv;

            if (!TextReplaceController.isInstance || strings_key == "" || persSprites.Length == 0)
            {
                HidePanel();
                return;
            }

            RightPanel.SetActive(false);
            LeftPanel.SetActive(false);
            this.gameObject.SetActive(true);

            current_string = 0;

            // With a single sprite the left side is forced active, so only index 0 is read and the
            // right portrait stays hidden.
            isLeftActiv |= persSprites.Length <= 1;

            PersLeft.sprite = persSprites[isLeftActiv ? 0 : 1];
            bool isRight = persSprites.Length > 1;
            PersRight.gameObject.SetActive(isRight);
            if (isRight)
            {
                PersRight.sprite = persSprites[isLeftActiv ? 1 : 0];
            }
            
            ShowNextString();
        }

        /// <summary>
        /// Looks up the name plus _name. A result equal to the key counts as missing, so it drops
        /// the last underscore segment and retries; hero_2 falls back to hero_name.
        /// </summary>
        string GetNameByKey(string _name)
        {
            string key = "_name";

            string name = TextReplaceController.GetTextByKey(_name + key);
            if (name != _name + key)
            {
                return name;
            }

            _name = _name.Substring(0, _name.LastIndexOf('_'));

            return TextReplaceController.GetTextByKey(_name + key);
        }

        public void Next()
        {
            if (!this.gameObject.activeSelf)
            {
                return;
            }

            ShowNextString();
        }

        void ShowNextString()
        {
            if (WriteClip)
            {
                CSoundManager.StartSound(this, audioSource, WriteClip, 0f);
            }
            // The side flips before each line is shown, so when isLeftActiv starts true the first
            // line goes to the left panel.
            isLeftActiv = !isLeftActiv;
            current_string += 1;

            string key = strings_key + current_string;
            string _textPart = TextReplaceController.GetTextByKey(key);

            // A lookup that returns its own key means the line does not exist, which ends the
            // conversation.
            if (_textPart == key)
            {
                HidePanel();
                return;
            }

            Text nextTextObj = isLeftActiv ? TextRight : TextLeft;
            nextTextObj.text = _textPart;

            // Only the first persSprites.Length lines set a portrait. Line n uses sprite n-1 and
            // shows the name found by looking up the sprite name's first underscore-separated part
            // plus _name.
            if (current_string <= persSprites.Length) {

                Image persImage = isLeftActiv ? PersRight : PersLeft;
                persImage.sprite = persSprites[current_string - 1];

                Text persName = isLeftActiv ? NameRight : NameLeft;
                string pName = persImage.sprite.name.ToLower().Split('_')[0] + "_name";
                persName.text = TextReplaceController.GetTextByKey(pName);
            }

            RightPanel.SetActive(isLeftActiv);
            LeftPanel.SetActive(!isLeftActiv);

            // A line that is just "-" is shown without pausing. The sides have already flipped, so
            // the turn passes straight to the other speaker.
            if (_textPart == "-")
            {
                ShowNextString();
                return;
            }

            Time.timeScale = 0;
        }

        public void HidePanel()
        {
            StopAllCoroutines();
            Time.timeScale = 1;

            Close();
        }
    }
}
