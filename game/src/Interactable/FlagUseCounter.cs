/*
 * Maps sums of per-digit bit weights to craft sprites. Each sprite name starts with digits before
 * an underscore, and each digit character adds that digit's weight, so a name's weight sum is the
 * key for its sprite. Awake registers change callbacks that show the sprite for the current count
 * and pass it, with the count, to the Output on the same object; it then builds the weight table
 * and the key map. AddUseCount accepts an add only when the new sum is a known key, and starts the
 * process timer once the shown sprite is a finished one. Decreas empties the whole combination.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace Interactable
{
    public class FlagUseCounter : UseCounter
    {
        [SerializeField]
        protected Sprite[] Resourses;
        [SerializeField]
        protected Sprite[] CraftSprites;
        [SerializeField]
        protected Sprite[] EndCraftSprites;

        /// <summary>
        /// Keyed by the weight sum of a sprite name's digits, with key 0 mapped to null. When two
        /// sprites share a sum, the first one met wins, and EndCraftSprites are searched before
        /// CraftSprites.
        /// </summary>
        protected Dictionary<int, Sprite> CountToCraftSprites;
        /// <summary>
        /// Pairs each EndCraftSprites entry with the Resourses entry at the same index. It is built
        /// only when a second renderer is assigned.
        /// </summary>
        protected Dictionary<Sprite, Sprite> CraftSpritesToRawSprite;

        [SerializeField]
        protected SpriteRenderer AnimatedSpriteRenderer;
        [SerializeField]
        protected SpriteRenderer SecondAnimatedSpriteRenderer;
        private Output _output;

        private void Awake() {
            _output = GetComponent<Output>();
            // With one renderer, every count, 0 included, shows its mapped sprite. With two, a
            // count of 0 leaves both renderers unchanged, and the second shows the raw resource
            // paired with a finished sprite.
            if (SecondAnimatedSpriteRenderer == null) {
                UseCountChange.Add(() => {
                    AnimatedSpriteRenderer.sprite = CountToCraftSprites[UseCount];
                });
            }
            else {

                CraftSpritesToRawSprite = new Dictionary<Sprite, Sprite>();

                for (int i = 0; i < EndCraftSprites.Length; i++) {
                    // Needs Resourses to be at least as long as EndCraftSprites, and Add throws on
                    // a repeated finished sprite.
                    CraftSpritesToRawSprite.Add(EndCraftSprites[i], Resourses[i]);
                }
                UseCountChange.Add(() => {
                    if (UseCount > 0) {
                        var sprite = AnimatedSpriteRenderer.sprite = CountToCraftSprites[UseCount];
                        if(CraftSpritesToRawSprite.ContainsKey(sprite)) {
                            SecondAnimatedSpriteRenderer.sprite = CraftSpritesToRawSprite[sprite];
                        }
                    }
                });
            }
            // Added after the sprite callback, and callbacks run in the order added, so Output
            // receives the sprite that was just shown.
            UseCountChange.Add(() => {
                
                    _output.SetResourse(AnimatedSpriteRenderer.sprite, UseCount);
                
            });

            // Sets MaxUseCount and builds CountToCraftSprites before the reset below, whose
            // callbacks read the map.
            FillCountToCraftSprites();

            // Goes through the setter, so the callbacks fire only if the stored count was nonzero,
            // and the collider state is set again.
            UseCount = 0;
        }

        /// <summary>
        /// On a first start, returns true and does nothing else when none of Resourses exists in
        /// the level. Otherwise it prunes and registers the finished sprites and returns false.
        /// </summary>
        public bool LevelStart(bool isFirstTime) {
            if (isFirstTime) {
                if (!Resourses.Any(r => game.LevelController.Instance.IsExistResourse(r))) {
                    return true;
                }
            }
            AddExistResourse();
            return false;
        }
        /// <summary>
        /// For each resource missing from the level, takes its name up to the first underscore and
        /// sets to null every finished sprite whose own prefix contains that text; for example, a
        /// missing "2_x" clears "12_y". The finished sprites that remain are then registered as
        /// existing.
        /// </summary>
        private void AddExistResourse() {

            for (int i = 0; i < Resourses.Length; i++) {
                if (!game.LevelController.Instance.IsExistResourse(Resourses[i])) {
                    var parts = Resourses[i].name.Split('_');
                    for (int j = 0; j < EndCraftSprites.Length; j++) {
                        if (EndCraftSprites[j] != null && EndCraftSprites[j].name.Split('_')[0].Contains(parts[0])) {
                            EndCraftSprites[j] = null;
                        }
                    }
                }
            }

            for (int i = 0; i < EndCraftSprites.Length; i++) {
                if (EndCraftSprites[i] != null) {
                    game.LevelController.Instance.AddExistResourse(EndCraftSprites[i]);
                }
            }
        }

        private void FillCountToCraftSprites() {
            // For each digit 1 to 9, finds the most times it appears in any name prefix, with
            // digit 0 fixed at 1. Zeros below the highest used digit become 1, and the weights are
            // then laid out as bit fields. Example: the names 1_a, 12_b and 112_c give maxima 1, 2
            // and 1 for digits 0 to 2 and weights 1, 4, 32, then 128 doubling up to 8192 for digit
            // 9, so 112_c maps to 4+4+32 = 40.
            var characterMask = 10;
            int[] maxCharcterCount = new int[characterMask];
            maxCharcterCount[0] = 1;
            foreach (var s in CraftSprites.Concat(EndCraftSprites)) {
                if (s) {
                    for (int i = 1; i < characterMask; i++) {
                        var characterCount = GetCharacterCount(s.name, (char)('0' + i));

                        maxCharcterCount[i] = Math.Max(maxCharcterCount[i], characterCount);
                    }
                }
            }

            int last = maxCharcterCount.Length - 1;
            for (; last >= 0; last--) {
                if (maxCharcterCount[last] > 0) {
                    break;
                }
            }
            for (; last >= 0; last--) {
                if (maxCharcterCount[last] <= 0) {
                    maxCharcterCount[last] = 1;
                }
            }
            var charMask = GetResoursesAddMask(maxCharcterCount);

            // The weight of digit 9 lies above the fields of digits 0 to 8, so it becomes the cap;
            // in the example above it is 8192.
            MaxUseCount = charMask[characterMask - 1];

            CountToCraftSprites = new Dictionary<int, Sprite>();
            {
                CountToCraftSprites.Add(0, null);
                foreach (var s in EndCraftSprites.Concat(CraftSprites)) {
                    if (s) {
                        var index = GetIndexByName(s.name, charMask);
                        if (!CountToCraftSprites.ContainsKey(index)) {
                            CountToCraftSprites.Add(index, s);
                        }
                    }
                }
            }
        }
        private int GetCharacterCount(string s, char c) {
            int n = 0;
            for (int i = 0; i < s.Length && s[i] != '_'; i++) {
                if (s[i] == c) {
                    n++;
                }
            }
            return n;
        }
        private int[] GetResoursesAddMask(int[] maxCharcterCount) {
            int[] count = new int[maxCharcterCount.Length];
            for (int i = 0; i < count.Length; i++) {
                // Bits per field are ceil(log2(max + 1)) + 1, one more than the maximum needs; for
                // example, a maximum of 2 gets 3 bits.
                count[i] = (int)Math.Ceiling(Math.Log(maxCharcterCount[i] + 1, 2)) + 1;
            }
            int[] array = new int[maxCharcterCount.Length];
            // Each weight is 1 shifted left by the sum of all earlier field sizes.
            for (int i = 0, add = 1; i < array.Length; i++) {
                array[i] = add;
                add <<= count[i];
            }
            return array;
        }
        /// <summary>
        /// Sums the weight of every character before the first underscore. Each such character must
        /// be a digit 0 to 9, or the index falls outside charMask.
        /// </summary>
        private int GetIndexByName(string s, int[] charMask) {
            int n = 0;
            for (int i = 0; i < s.Length && s[i] != '_'; i++) {
                n += charMask[s[i] - '0'];
            }
            return n;
        }

        /// <summary>
        /// Always true, so the setter keeps the click collider enabled even at count 0.
        /// </summary>
        public override bool IsReady() {
            return true;
        }
        public override bool AddUseCount(int add) {
            if (TimerIsUnableToUse()) {
                return false;
            }
            if (UseCount >= MaxUseCount) {
                return false;
            }
            if (add == 0) {
                return false;
            }
            // A negative add is a probe, as Output uses it: it only reports whether adding -add
            // would reach a known combination, and changes nothing.
            if(add < 0) {
                return CountToCraftSprites.ContainsKey(UseCount - add);
            }
            // Rejects sums that no sprite name spells. With the weights above, 4 and then 32 is
            // accepted (36, which is 12_b), but 32 alone is not.
            if (!CountToCraftSprites.ContainsKey(UseCount + add)) {
                return false;
            }
            UseCount += add;
            // Runs after the add, so the setter's callbacks have already swapped in the new sprite
            // that TryToActivateTimer checks.
            TryToActivateTimer();
            Debug.Log(name + " AddCountTo " + UseCount);
            return true;
        }

        protected virtual bool TimerIsUnableToUse() {
            // Blocks adds while the timer is in any state but IDLE.
            return processTimer && processTimer.State != ProcessTimerState.IDLE;
        }
        protected virtual void TryToActivateTimer() {
            if (processTimer && EndCraftSprites.Contains(AnimatedSpriteRenderer.sprite)) {
                processTimer.StartTimer();
            }
        }

        /// <summary>
        /// Clears the whole combination at once, and the setter's callbacks then pass count 0 to
        /// Output.
        /// </summary>
        public override void Decreas() {
            UseCount = 0;
            Debug.Log(name + " DecreasCountTo " + UseCount);
        }
    }
}
