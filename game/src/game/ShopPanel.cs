using UnityEngine;
using UnityEngine.UI;

namespace game
{
    // The level's shop: the bubble over the upgrade under the pointer, the purchase of a clicked upgrade
    // with UpgradeMoney, and the count of the setting's bought upgrades.
    public class ShopPanel : MonoBehaviour
    {
        // shows the upgrade's name and price (a Text in it); inactive while no upgrade is pointed at
        [SerializeField]
        private GameObject Bubble;
        // the purchase of the clicked upgrade: its name and price (a Text in it) and a buy button calling Buy
        [SerializeField]
        private GameObject ShoppingPanel;

        private ImageUpgrade Offer;
        /// <summary>
        /// Counts this scene's purchases only and starts at 0 with each new panel.
        /// </summary>
        private int UpgradeCount;

        private static string OfferText(ImageUpgrade upgrade)
        {
            // Shop_Bubble is a format string: {0} is the upgrade's name and {1} is its price.
            return string.Format(TextReplaceController.GetTextByKey("Shop_Bubble"),
                TextReplaceController.GetTextByKey(upgrade.UpgradeName), TextReplaceController.GetCulturedNumber(upgrade.Price));
        }

        public void ShowBubble(ImageUpgrade upgrade)
        {
            Bubble.GetComponentInChildren<Text>(true).text = OfferText(upgrade);
            Bubble.transform.position = upgrade.transform.position;
            Bubble.SetActive(true);
        }

        public void HideBubble()
        {
            Bubble.SetActive(false);
        }

        public void OpenShoppingPanel(ImageUpgrade upgrade)
        {
            Offer = upgrade;
            ShoppingPanel.GetComponentInChildren<Text>(true).text = OfferText(upgrade);
            ShoppingPanel.SetActive(true);
        }

        // The buy button: buys the offer when the UpgradeMoney is enough for its price; otherwise nothing is bought.
        public void Buy()
        {
            // The panel closes even when the money falls short. The bubble then stays open.
            ShoppingPanel.SetActive(false);
            int money = ProfileManager.GetProperty("UpgradeMoney");
            // Offer is set only by OpenShoppingPanel, so Buy must follow it.
            if (money < Offer.Price)
            {
                return;
            }

            // The money is taken before Offer.Upgrade runs.
            ProfileManager.SetProperty("UpgradeMoney", money - Offer.Price);
            HideBubble();
            Offer.Upgrade();
        }

        // Each bought upgrade of the scene counts once; the profile keeps the most the setting's café has had.
        public void AddUpgradeCount()
        {
            UpgradeCount++;
            string key = "UpgradsOnSetting_" + GameController.CurrentSettingIndex;
            // A replay with fewer purchases doesn't lower the stored count. For example, a stored
            // 5 and 3 bought now keeps 5.
            ProfileManager.SetProperty(key, Mathf.Max(ProfileManager.GetProperty(key), UpgradeCount));
        }
    }
}
