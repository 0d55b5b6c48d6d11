/*
 * Wraps one inventory slot GameObject, holding its icon Image, its count Text and the count
 * itself. The slot is shown only while the count is positive, and the icon is resized to fit a
 * maximum size.
 */
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Xml.Schema;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    class InventoryObject
    {
        private GameObject base_image;
        private Text count_text;
        private ParticleSystem flash;
        //if no sprite is set to this image - the base_image deactivate
        private Image icon_image;

        private int count = 0;

        public bool IsThisImage(GameObject image)
        {
            return (image == base_image);
        }

        private Vector2 MaxImageSize;

        public InventoryObject(GameObject _base_image, Vector2 maxImageSize)
        {
            base_image = _base_image;
            // GetComponentsInChildren includes the object itself, so index 1 skips the first Image
            // found (the slot's own, if it has one). The slot needs at least two Images.
            icon_image = base_image.GetComponentsInChildren<Image>()[1];
            count_text = base_image.GetComponentInChildren<Text>();
            count = 0;
            MaxImageSize = maxImageSize;
            // A new slot starts with no icon and stays hidden until setCount receives a positive
            // value.
            setIconSprite(null);
            base_image.SetActive(false);
        }

        public void setCount(int _count)
        {
            count = _count;
            // Zero or negative counts clamp to 0, hide the slot, clear the icon and move the slot
            // last among its siblings; the text keeps its old value.
            if (count <= 0)
            {
                count = 0;
                base_image.SetActive(false);
                setIconSprite(null);
                base_image.transform.SetAsLastSibling();
            } else
            {
                count_text.text = count.ToString();
                if (_count > 0) base_image.SetActive(true);
            }

        }

        public Sprite getIconSprite()
        {
            if (icon_image.sprite == null)
                return null;
            return icon_image.sprite;
        }


        public void setIconSprite(Sprite _sprite)
        {
            icon_image.sprite = _sprite;
            icon_image.SetNativeSize();
            // The native size is clamped per axis: a 200x80 native size with a 100x100 cap becomes
            // 100x80.
            icon_image.rectTransform.sizeDelta = Vector2.Min(icon_image.rectTransform.sizeDelta, MaxImageSize);
        }

        public Vector2 getPosition()
        {
            return base_image.transform.position;
        }
    }
}
