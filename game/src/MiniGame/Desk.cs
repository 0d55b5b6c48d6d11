/*
 * Runs a memory game of 42 cards. It creates the cards, shuffles them, gives each of 21 sprite
 * types to two cards, pairs up clicks, and when all cards are matched shows the result panel with
 * star progress read from TimeBar.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using game;

namespace MiniGame
{
    public class Desk:MonoBehaviour
    {

        [SerializeField]
        Sprite[] CardTypes;
        [SerializeField]
        Card CardPrefab;
        int CardCount = 42;
        int CardLeft;
        Card FirstCard;
        float LastTime;

        IEnumerator Start()
        {
            CardLeft = CardCount;
            Card[] cards = new Card[CardCount];
            for (int i = 0; i < CardCount; i++)
            {
                cards[i] = Instantiate(CardPrefab, transform);
            }
            // Ordering by random keys shuffles the cards. Each consecutive two from that order
            // then get the same sprite.
            var listCard = cards.OrderBy(c => Random.Range(0, 1f)).GetEnumerator();
            for (int i = 0; i < CardCount / 2; i++)
            {
                listCard.MoveNext();
                listCard.Current.Instantiate(this, GetCardTypes(i));
                listCard.MoveNext();
                listCard.Current.Instantiate(this, GetCardTypes(i));

            }
            yield return null;
            // The grid is disabled after one frame, so the cards keep the laid-out positions and
            // can be moved individually, as DropDown does.
            GetComponent<GridLayoutGroup>().enabled = false;
        }

        Sprite GetCardTypes(int i)
        {
            // Wraps around when fewer than 21 sprites are set, e.g. with 10 sprites, pair 12 gets
            // sprite 2.
            return CardTypes[i % CardTypes.Length];
        }

        public void CardClick(Card nextCard)
        {
            if (FirstCard == nextCard)
                return;
            // LastTime blocks clicks for 0.4 s after a match and 0.7 s after a miss.
            if (LastTime > Time.time) return;
            if (FirstCard == null)
            {
                FirstCard = nextCard;
                FirstCard.OpenCard();
                return;
            }
            nextCard.OpenCard();
            bool IsDrop = FirstCard.Equals(nextCard);
            LastTime = Time.time + (IsDrop ? 0.4f : 0.7f);
            // Only the second card receives the result, and it passes the state on to FirstCard
            // once it leaves Open.
            nextCard.AnimateResult(IsDrop, FirstCard);
            if (IsDrop)
            {
                CardLeft-=2;
            }

            if (CardLeft <= 0)
            {
                FinishGame();
            }
            FirstCard = null;

        }


        public void FinishGame()
        {
            TimeBar timeBar = FindObjectOfType<TimeBar>();
            float[] StarProgress = timeBar.GetStarsProgres();
            timeBar.enabled = false;
            // The fourth entry is replaced by -1 before the panel is shown.
            StarProgress[3] = -1;
            transform.parent.parent.GetComponentInChildren<MiniGameResult>(true).Show(StarProgress);
        }
    }
}
