/*
 * Holds the player's resource slots and applies crafting when a resource is added. LevelStart
 * turns every CraftHolder's triplets into a lookup from current slot sprite and added sprite to
 * the crafted sprite. OnEnable binds the first InventorySlots children of InventoryPanel as slots.
 * Static methods act through the last enabled instance and can craft into a slot, fill the first
 * empty slot or clear a slot, moving cleared slots to the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Recipe key. Default struct equality compares both sprites, so a null Current matches an
    /// empty slot.
    /// </summary>
    struct SpritePairs
    {
        public Sprite Current;
        public Sprite Aditional;

        public SpritePairs(Sprite _current, Sprite _aditional)
        {
            Current = _current;
            Aditional = _aditional;
        }
    }

    public class Inventory : MonoBehaviour
    {
        Vector2 MaxImageSize = new Vector2(150, 100);
        [SerializeField]
        int InventorySlots = 5;

        Dictionary<SpritePairs, Sprite> Crafts = new Dictionary<SpritePairs, Sprite>(40);
        /// <summary>
        /// Used as a set of sprites that combine with a slot's contents.
        /// </summary>
        Dictionary<Sprite, Sprite> AditionalSprites = new Dictionary<Sprite, Sprite>(40);

        private static Inventory Instance;

        List<InventoryObject> inventoryObjects;
        public GameObject InventoryPanel;
        public static bool IsRemovable;

        public void LevelStart()
        {
            CraftHolder[] Holders = FindObjectsOfType<CraftHolder>();
            foreach (var h in Holders)
            {
                List<Sprite[]> allCraftsTriplets = h.GetAllCraftsTriplets();
                foreach (Sprite[] triplets in allCraftsTriplets)
                {
                    // Dictionary.Add throws on a repeated pair, so recipes must be unique across
                    // all holders.
                    Crafts.Add(new SpritePairs(triplets[0], triplets[1]), triplets[2]);
                    if (!AditionalSprites.ContainsKey(triplets[1]))
                        AditionalSprites.Add(triplets[1], triplets[1]);
                }
            }
        }

        void OnEnable()
        {
            Instance = this;

            inventoryObjects = new List<InventoryObject>(InventorySlots);
            for (int i = 0; i < InventoryPanel.transform.childCount; i++)
            {
                GameObject inventoryObject = InventoryPanel.transform.GetChild(i).gameObject;
                if (i < InventorySlots)
                    inventoryObjects.Add(new InventoryObject(inventoryObject, MaxImageSize));
                else
                    inventoryObject.SetActive(false);
            }
        }

        /// <summary>
        /// Presence check that returns 1 if any slot shows the sprite, else 0.
        /// </summary>
        internal static int GetResourceCount(Sprite resourse)
        {
            if (Instance == null)
                return 0;
            if (resourse == null)
                return 0;

            for (int i = 0; i < Instance.inventoryObjects.Count; i++)
                if (Instance.inventoryObjects[i].getIconSprite() == resourse)
                    return 1;
            return 0;
        }

        /// <summary>
        /// A positive count applies the change, zero only reports whether it would succeed, and a
        /// negative count clears one slot holding the sprite.
        /// </summary>
        public static bool ChangeInventoryObject(Sprite resourse, int _count)
        {
            if (Instance == null)
                return false;
            if (resourse == null)
            {
                return false;
            }
            else if (_count >= 0 && Instance.AditionalSprites.ContainsKey(resourse))
            {
                // Ingredients only combine: the first slot whose icon pairs with the resource
                // takes the result. Empty slots have a null icon, so a recipe with null Current
                // matches the first empty slot. With no match the method returns false without
                // placing the resource.
                for (int i = 0; i < Instance.inventoryObjects.Count; i++)
                {
                    InventoryObject invObj = Instance.inventoryObjects[i];
                    SpritePairs pair = new SpritePairs(invObj.getIconSprite(), resourse);
                    if (Instance.Crafts.ContainsKey(pair))
                    {
                        if (_count > 0)
                        {
                            invObj.setCount(1);
                            invObj.setIconSprite(Instance.Crafts[pair]);
                            AwardController.Instance.AddProgress(invObj.getIconSprite());
                        }
                        return true;
                    }
                }
            }
            else if (_count < 0)
            {
                for (int i = 0; i < Instance.inventoryObjects.Count; i++)
                {
                    InventoryObject invObj = Instance.inventoryObjects[i];
                    if (invObj.getIconSprite() == resourse)
                    {
                        invObj.setCount(0);
                        // Moving the cleared slot to the end lets the remaining items close up
                        // ahead of it.
                        Instance.inventoryObjects.Remove(invObj);
                        Instance.inventoryObjects.Add(invObj);
                        return true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < Instance.inventoryObjects.Count; i++)
                {
                    InventoryObject invObj = Instance.inventoryObjects[i];
                    if (invObj.getIconSprite() == null)
                    {
                        if (_count > 0)
                        {
                            invObj.setIconSprite(resourse);
                            invObj.setCount(1);
                            AwardController.Instance.AddProgress(invObj.getIconSprite());
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the slot showing this image and moves it to the end, as a negative count does.
        /// Nothing happens while IsRemovable is false or the image belongs to no slot.
        /// </summary>
        public void RemoveIUResource(GameObject image)
        {
            if (!IsRemovable)
                return;

            InventoryObject pair = inventoryObjects.Find(o => o.IsThisImage(image));

            if (pair == null)
                return;

            pair.setCount(0);

            Instance.inventoryObjects.Remove(pair);
            Instance.inventoryObjects.Add(pair);

        }
    }

}
