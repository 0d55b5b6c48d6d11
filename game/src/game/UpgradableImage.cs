/*
 * Switches a sprite between its placed look and an upgraded look, based on the profile property
 * named by UpgradeName. OffSprite must run first to capture the renderer, the original sprite and
 * the size. After that, OnSprite refreshes the sprite when the upgrade name matches.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace game
{
    public class UpgradableImage : MonoBehaviour
    {
        [SerializeField]
        private string UpgradeName;

        [SerializeField]
        private bool IsInvisibleShop = true;

        private Sprite StartSprite;
        [SerializeField]
        private Sprite UpgradedSprite;

        private SpriteRenderer spriteRenderer;
        private Vector2 SpriteSize;

        private void SetCurrentSprite()
        {
            if (spriteRenderer == null)
            {
                return;
            }

            // Any property value above 0 counts as upgraded. The captured size is reapplied when
            // the sprite is drawn sliced or tiled.
            spriteRenderer.sprite = (ProfileManager.GetProperty(UpgradeName) <= 0) ? StartSprite : UpgradedSprite;
            if (spriteRenderer.drawMode != SpriteDrawMode.Simple)
            {
                spriteRenderer.size = SpriteSize;
            }
        }
        public void OffSprite()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            StartSprite = spriteRenderer.sprite;
            SpriteSize = spriteRenderer.size;
            SetCurrentSprite();


            // With IsInvisibleShop set, an object that is not upgraded shows no sprite at all.
            if (IsInvisibleShop && StartSprite == spriteRenderer.sprite)
            {
                spriteRenderer.sprite = null;
            }
        }

        public void OnSprite(string name)
        {
            if (name != UpgradeName)
            {
                return;
            }

            SetCurrentSprite();
        }
    }
}
