/*
 * A memory-game card driven by one coroutine. The card waits five seconds face up, then repeatedly
 * flips face down, waits in Close until a click opens it, flips face up, and waits while Open.
 * Desk changes the state through OpenCard, CloseCard, DropCard and AnimateResult. When the card
 * leaves Open, it copies its new state to the paired card given by AnimateResult, so both cards of
 * a pair close or drop together. A dropped card slides down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using game;

namespace MiniGame
{
    public class Card:MonoBehaviour
    {
        /// <summary>
        /// Open is a half turn about the Y axis from Close.
        /// </summary>
        static Quaternion Open = Quaternion.Euler(0, 180, 0);
        static Quaternion Close = Quaternion.Euler(0, 0, 0);

        [SerializeField]
        AudioClip ClickClip;
        AudioSource ClickSource;
        private Image AwersImage;
        private Image FoodImage;
        private Image ReversImage;
        Desk desk;
        private Card SincronizeCard;
        private CardState State = CardState.Open;
        private float RotationTime = 0.5f;

        private void Awake()
        {
            Image[] images = GetComponentsInChildren<Image>();
            // Child Image order matters: first the front face, second the food picture, third the
            // back.
            AwersImage = images[0];
            FoodImage = images[1];
            ReversImage = images[2];
            ClickSource = gameObject.AddComponent<AudioSource>();
        }

        public void Instantiate(Desk _desk, Sprite type)
        {
            FoodImage.sprite = type;
            FoodImage.SetNativeSize();
            // The native size is capped per axis at 200x110, e.g. 300x80 becomes 200x80.
            FoodImage.rectTransform.sizeDelta = Vector2.Min(FoodImage.rectTransform.sizeDelta, new Vector2(200, 110));
            desk = _desk;
            StartCoroutine(AnimationCycle());
            // State stays Closing through the five-second wait, and OnMouseUp ignores clicks until
            // the first Hide sets Close.
            CloseCard();
        }

        IEnumerator AnimationCycle()
        {
            yield return new WaitForSeconds(5f);
            while (State != CardState.Drop)
            {
                yield return Hide();
                if (State == CardState.Drop) break;
                State = CardState.Close;
                while (State == CardState.Close) yield return null;
                yield return Show();
                // If AnimateResult already set Closing or Drop during the flip, the Open wait is
                // skipped: Closing hides again and Drop leaves the loop.
                if (State == CardState.Opening)
                {
                    State = CardState.Open;
                }
                while (State == CardState.Open) yield return null;
                // Passes the match result to the first card of the pair, which is still waiting in
                // Open.
                if (SincronizeCard)
                {
                    SincronizeCard.State = State;
                }
                SincronizeCard = null;
            }
            yield return DropDown();
        }

        IEnumerator Show()
        {
            yield return Rotate(Close,Open);
        }

        IEnumerator Hide()
        {
            yield return Rotate(Open, Close);
        }

        IEnumerator Rotate(Quaternion from, Quaternion to)
        {
            float t = 0;
            //rotate to middle
            while (t < 0.5f)
            {
                transform.rotation = Quaternion.Lerp(from, to, t);
                yield return null;
                t += Time.deltaTime / RotationTime;
            }
            // At the halfway point the card is edge-on, so the faces swap: front when turning from
            // Close, back otherwise.
            CheckSide(from == Card.Close); 
            while (t < 1f)
            {
                transform.rotation = Quaternion.Lerp(from, to, t);
                yield return null;
                t += Time.deltaTime / RotationTime;
            }
            // Snaps to the exact target, because t can overshoot 1 on the last frame.
            transform.rotation = to;

        }

        private void CheckSide(bool isAwers)
        {
            AwersImage.enabled = isAwers;
            FoodImage.enabled = isAwers;
            ReversImage.enabled = !isAwers;
        }

        IEnumerator DropDown()
        {
            // Moving to the last sibling draws the falling card over the others in the UI.
            transform.SetAsLastSibling();
            Vector3 startPosition = transform.position;
            // Falls 10 units over 2 seconds.
            Vector3 endPosition = startPosition + Vector3.down*10;

            for (float t = 0; t < 1f; t+=Time.deltaTime / 2f)
            {
                transform.position = Vector3.Lerp(startPosition, endPosition, t);
                yield return null;
            }
        }

        private void OnMouseUp()
        {
            // Only a face-down card in Close reports clicks.
            if (State != CardState.Close)
                return;
            desk.CardClick(this);
        }

        public bool Equals(Card _card)
        {
            // Cards match when their food sprites are the same object.
            return FoodImage.sprite == _card.FoodImage.sprite;
        }

        internal void AnimateResult(bool isDrop, Card sincronizeCard)
        {
            SincronizeCard = sincronizeCard;
            if (isDrop)
            {
                DropCard();
            }
            else
            {
                CloseCard();
            }
        }

        public void OpenCard()
        {
            State = CardState.Opening;
            CSoundManager.StartSound(this, ClickSource, ClickClip);
        }
        public void CloseCard()
        {
            State = CardState.Closing;
        }
        public void DropCard()
        {
            State = CardState.Drop;
        }

    }
}
