/*
 * Shows a two-stage dial. Progress up to 1 uses the first stage's colours, progress above 1 uses
 * the second's, and from 2 on the bar is hidden. Within a stage, the fill and the arrow follow the
 * fractional part.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Interactable
{
    public class RotationTimeBar : MonoBehaviour, IObjectComponent
    {
        [SerializeField]
        private Color FirstStageBgColor = Color.gray;
        [SerializeField]
        private Color FirstStageLineColor = Color.yellow;
        [SerializeField]
        private Color SecondStageBgColor = Color.green;
        [SerializeField]
        private Color SecondStageLineColor = Color.red;
        [SerializeField]
        private Color SecondStageOtlineColor = Color.red;
        private Image FirstLine;
        private Image SecondLine;
        private Image Otline;
        private RectTransform RotationArrow;
        /// <summary>
        /// The arrow's rotation as placed in the scene, used as the end of each stage's sweep.
        /// </summary>
        private Quaternion maxRotation;
        public void SetSecondStageLineColor(Color color) {
            SecondStageLineColor = color;
        }

        public void OnStartObject() {

        }
        public void Awake() {
            FirstLine = transform.Find("FirstLine").GetComponent<Image>();
            SecondLine = transform.Find("SecondLine").GetComponent<Image>();
            Otline = transform.Find("Otline").GetComponent<Image>();
            RotationArrow = transform.Find("RotationPoint").GetChild(0).GetComponent<RectTransform>();
            maxRotation = RotationArrow.localRotation;
        }
        public void SetRotation(float t) {
            // Skips updates until Awake has found the images.
            if (!FirstLine || !SecondLine) {
                return;
            }

            FirstLine.color = t <= 1 ? FirstStageBgColor : SecondStageBgColor;
            SecondLine.color = t <= 1 ? FirstStageLineColor : SecondStageLineColor;
            Otline.color = t <= 1 ? Color.white : SecondStageOtlineColor;
            // Example: t = 1.5 uses the second-stage colours with stage fraction 0.5, giving
            // fillAmount Lerp(0.18, 0.82, 0.5) = 0.5 and the arrow halfway to maxRotation.
            SetFillAmmount(t <= 1 ? t : t - 1);
            gameObject.SetActive(t < 2);
        }
        private void SetFillAmmount(float t) {
            SecondLine.fillAmount = Mathf.Lerp(0.18f, 0.82f, t);
            RotationArrow.localRotation = Quaternion.Lerp(Quaternion.identity, maxRotation, t);
        }
    }
}
