/*
 * Animates a floating income label that pops up at a position, rises one unit and then destroys
 * itself. Show uses the shared LastTimes table to space out labels spawned at the same position,
 * so they appear at least 0.5 s apart.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace game
{
    public class IncomeText : MonoBehaviour
    {
        [SerializeField]
        private AudioClip putResourses;


        static Dictionary<Vector2, float> LastTimes = new Dictionary<Vector2, float>(10);
        public IEnumerator Show(string leftText, string mainText, bool isHart, Vector2 pos)
        {
            // Parks the object far off-screen while it may be waiting its turn.
            transform.localPosition = Vector3.up * 10000;

            if (pos.x < -50)
            {
                Destroy(gameObject);
                yield break;
            }
            float lastTime = 0;
            if (LastTimes.ContainsKey(pos))
            {
                lastTime = LastTimes[pos];
            }
            else
            {
                LastTimes[pos] = 0;
            }
            // LastTimes holds when the next label at this position may appear. Three labels
            // spawned at time 10 show at 10, 10.5 and 11, and 11.5 is left stored.
            float waitTime = lastTime - Time.time;

            if (waitTime > 0)
            {
                LastTimes[pos] += 0.5f;
                yield return new WaitForSeconds(waitTime);
            }
            else
            {
                LastTimes[pos] = Time.time + 0.5f;
            }

            gameObject.SetActive(true);

            Text[] texts = GetComponentsInChildren<Text>();

            texts[0].text = mainText;
            texts[1].text = leftText;

            // GetComponentInChildren includes the object itself, so this toggles the first Image
            // in the label's own hierarchy.
            GetComponentInChildren<Transform>().GetComponentInChildren<Image>().enabled = isHart;

            Vector3 startPos = pos;

            transform.localPosition = Vector3.zero;

            startPos.z = transform.position.z;

            transform.position = startPos;

            float _scale = 0;

            // Scales up at 3 per second, taking about a third of a second, then rises at one unit
            // per second.
            while (_scale <= 1)
            {
                transform.localScale = new Vector3(_scale, _scale, 1);
                yield return null;
                _scale += 3 * Time.deltaTime;
            }
            Vector3 endPosition = startPos + new Vector3(0, 1);


            _scale = 0;

            while (_scale <= 1)
            {
                transform.position = Vector3.Lerp(startPos, endPosition, _scale);
                yield return null;
                _scale += 1 * Time.deltaTime;
            }


            Destroy(gameObject);
        }
    }
}
