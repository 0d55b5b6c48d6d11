using UnityEngine;
using UnityEngine.UI;

namespace game
{
    // The level's shop: the bubble over the upgrade under the pointer, buying upgrades with UpgradeMoney,
    // and the count of the setting's bought upgrades.
    public class ShopPanel : MonoBehaviour
    {
        // shows the upgrade's name and price (a Text in it); inactive while no upgrade is pointed at
        [SerializeField]
        private GameObject Bubble;

        private int UpgradeCount;

        public void ShowBubble(ImageUpgrade upgrade)
        {
            Bubble.GetComponentInChildren<Text>(true).text = string.Format(TextReplaceController.GetTextByKey("Shop_Bubble"),
                TextReplaceController.GetTextByKey(upgrade.UpgradeName), TextReplaceController.GetCulturedNumber(upgrade.Price));
            Bubble.transform.position = upgrade.transform.position;
            Bubble.SetActive(true);
        }

        public void HideBubble()
        {
            Bubble.SetActive(false);
        }

        // Buys the upgrade when the UpgradeMoney is enough for its price; otherwise nothing happens.
        public void OpenShoppingPanel(ImageUpgrade upgrade)
        {
            int money = ProfileManager.GetProperty("UpgradeMoney");
            if (money < upgrade.Price)
            {
                return;
            }

            ProfileManager.SetProperty("UpgradeMoney", money - upgrade.Price);
            HideBubble();
            upgrade.Upgrade();
        }

        // Each bought upgrade of the scene counts once; the profile keeps the most the setting's café has had.
        public void AddUpgradeCount()
        {
            UpgradeCount++;
            string key = "UpgradsOnSetting_" + GameController.CurrentSettingIndex;
            ProfileManager.SetProperty(key, Mathf.Max(ProfileManager.GetProperty(key), UpgradeCount));
        }
    }
}
