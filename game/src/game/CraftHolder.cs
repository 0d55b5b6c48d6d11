/*
 * Derives craft recipes from sprite names and three resource arrays, returning triplets of
 * previous craft or null, added resource, and resulting craft. A name starts with digits and an
 * underscore, and digit n names the resource at zero-based position n-1 across StartResourses,
 * CommonResourses and EndResourses in that order. Resources LevelController does not report as
 * existing are nulled first, so recipes needing them are dropped. Craft sprites that join a recipe
 * are registered as existing, and the others are nulled in AllCraftSprites.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace game
{
    public class CraftHolder : MonoBehaviour
    {
        [SerializeField]
        Sprite[] StartResourses = new Sprite[1],
                 CommonResourses = new Sprite[3],
                 EndResourses = new Sprite[0];
        [SerializeField]
        Sprite[] AllCraftSprites;

        public List<Sprite[]> GetAllCraftsTriplets()
        {
            CheckExistResourses(StartResourses);
            CheckExistResourses(CommonResourses);
            CheckExistResourses(EndResourses);

            // Digit character for the total number of resources, the last digit tried as an added
            // resource.
            char endC = (char)(StartResourses.Length + CommonResourses.Length + EndResourses.Length + 48);

            List<Sprite[]> result = new List<Sprite[]>();
            StringBuilder nameBuilder = new StringBuilder();
            for (int i = 0; i < AllCraftSprites.Length; i++)
            {
                Sprite sprite = AllCraftSprites[i];
                bool correct = false;
                if (sprite.name[1] == '_')
                {
                    char c = sprite.name[0];
                    Sprite secondSprite = GetResourse(c - 49);
                    if (secondSprite != null)
                    {
                        result.Add(new Sprite[] { null, secondSprite, sprite });
                        correct = true;
                    }
                }
                else
                {
                    // Multi-digit name: each candidate digit is removed from the prefix in turn,
                    // starting at the first common resource, or at the name's last digit when that
                    // is an end resource. With one start resource, removing 2 from 12_x leaves 1,
                    // which matches sprite 1_y and gives {1_y, CommonResourses[0], 12_x}.
                    char c = (char)(StartResourses.Length + 49);

                    int index = sprite.name[sprite.name.IndexOf('_') - 1] - 49;
                    if (index >= StartResourses.Length + CommonResourses.Length)
                        c = (char)(index + 49);

                    for (; c <= endC; c++)
                    {
                        nameBuilder.Clear();
                        nameBuilder.Append(sprite.name.Split('_')[0]);
                        int charIndex = FindFirst(nameBuilder, c);
                        if (charIndex < 0)
                            continue;

                        nameBuilder.Remove(charIndex, 1);
                        string resName = nameBuilder.ToString();
                        // Sprites already nulled earlier in this loop can no longer serve as the
                        // previous step.
                        Sprite firstSprite = AllCraftSprites.FirstOrDefault(s => s != null && s.name.Split('_')[0] == resName);

                        if (firstSprite == null)
                            continue;

                        Sprite secondSprite = GetResourse(c - 49);
                        if (secondSprite != null)
                        {
                            result.Add(new Sprite[] { firstSprite, secondSprite, sprite });
                            correct = true;
                        }
                    }
                }


                if (!correct)
                    AllCraftSprites[i] = null;
                else
                    LevelController.Instance.AddExistResourse(AllCraftSprites[i]);
            }

            return result;
        }

        private int FindFirst(StringBuilder nameBuilder, char c)
        {
            for (int i = 0; i < nameBuilder.Length; i++)
                if (nameBuilder[i] == c)
                    return i;
            return -1;
        }

        /// <summary>
        /// Treats the three arrays as one concatenated list and returns null past its end.
        /// </summary>
        Sprite GetResourse(int index)
        {
            if (StartResourses.Length > index)
                return StartResourses[index];
            index -= StartResourses.Length;
            if (CommonResourses.Length > index)
                return CommonResourses[index];
            index -= CommonResourses.Length;
            if (EndResourses.Length > index)
                return EndResourses[index];
            return null;
        }

        private void CheckExistResourses(Sprite[] Resourses)
        {
            for (int i = 0; i < Resourses.Length; i++)
                if (!LevelController.Instance.IsExistResourse(Resourses[i]))
                    Resourses[i] = null;
        }
    }
}
