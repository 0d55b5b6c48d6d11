/*
 * Clickable shop sprite for one upgrade, stored in the profile under UpgradeName. Static lists
 * shared by all instances track every ImageUpgrade and every UpgradableImage, and the first enable
 * collects the images and switches their sprites off. Start hides upgrades already bought and
 * counts them in ShopPanel. Otherwise hovering shows a bubble and a click opens the shop panel,
 * which may call Upgrade.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class ImageUpgrade : MonoBehaviour
    {
        [SerializeField]
        public int Price = 600;
        [SerializeField]
        public string UpgradeName;
        Color NormalColor = new Color(0.92f, 0.92f, 0.92f, 1),
              HighlightedColor = Color.white,
              PressedColor = Color.gray;

        SpriteRenderer sp;

        private static List<UpgradableImage> _upgradableImages = new List<UpgradableImage>();
        private static List<ImageUpgrade> _imageUpgrade = new List<ImageUpgrade>();
        private ShopPanel ShopPanel;


        private void OnEnable()
        {
            _imageUpgrade.Add(this);

            if (_upgradableImages.Count <= 0)
            {
                _upgradableImages.AddRange(FindObjectsOfType<UpgradableImage>());
                _upgradableImages.ForEach(u => u.OffSprite());
            }
        }

        void Start()
        {
            gameObject.AddComponent<PolygonCollider2D>();
            sp = GetComponent<SpriteRenderer>();
            ShopPanel = LevelController.Instance.GetComponentInChildren<ShopPanel>();
            if (ProfileManager.GetProperty(UpgradeName) > 0)
            {
                ShopPanel.AddUpgradeCount();
                gameObject.SetActive(false);
            }
            else
            {
                UpdatePriceImage();
                OnMouseExit();
            }
        }

        void OnMouseEnter()
        {
            CSoundManager.ButtonPointerEnter();
            ShopPanel.ShowBubble(this);
        }

        void OnMouseOver()
        {
            // The pressed colour shows while the left button is held, and the click fires on
            // release while the pointer is still over the sprite.
            sp.color = Input.GetMouseButton(0) ? PressedColor : HighlightedColor;

            if (Input.GetMouseButtonUp(0))
            {
                OnClick();
            }
        }

        void OnMouseExit()
        {
            sp.color = NormalColor;
            ShopPanel.HideBubble();
        }

        void OnClick()
        {
            CSoundManager.ButtonClick();
            ShopPanel.OpenShoppingPanel(this);
        }

        void UpdatePriceImage()
        {
            // The Price child is shown only while the stored UpgradeMoney covers Price, and
            // Upgrade refreshes this on every instance after a purchase.
            transform.Find("Price").GetComponent<SpriteRenderer>().enabled = ProfileManager.GetProperty("UpgradeMoney") >= Price;
        }

        public void Upgrade()
        {
            gameObject.SetActive(false);
            ShopPanel.AddUpgradeCount();
            ProfileManager.SetProperty(UpgradeName, 1);
            ProfileManager.SaveProfile();
            _upgradableImages.ForEach(u => u.OnSprite(UpgradeName));
            _imageUpgrade.ForEach(i => i.UpdatePriceImage());
            LevelController.Instance.StartUpgrade();
        }

        void OnDestroy()
        {
            // Destroying any instance empties both shared lists, so the next OnEnable gathers the
            // images again.
            _upgradableImages.Clear();
            _imageUpgrade.Clear();
        }

        private void OnDisable()
        {
            // This also runs when Start hides an already bought upgrade, so its images are
            // switched on at load.
            _upgradableImages.ForEach(u => u.OnSprite(UpgradeName));
        }
    }
}
