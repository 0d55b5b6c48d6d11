using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using game;
using UnityEngine.UI;

namespace game
{

    //--------------------------------------------------------------------------------------------
    public class CommonIncludes
    {
        public static Vector3 NanVector3 = new Vector3(float.NaN, float.NaN, float.NaN);

        public static readonly float PlaneAngle = 1 / Mathf.Tan(0.6230826f);
        public delegate void changeParametr(float value);

        public delegate void changeVector(Vector3 value);

        public static Sprite LoadNewSprite(string FilePath, Sprite defaultValue = null, float PixelsPerUnit = 100.0f, bool isMinimazed = false)
        {
            if (!System.IO.File.Exists(FilePath))
                return defaultValue;
            byte[] FileData = System.IO.File.ReadAllBytes(FilePath);
            // DXT1 is tried first, ARGB32 if the data will not load; the last argument is passed
            // as the mipmap flag.
            Texture2D Tex2D = new Texture2D(4, 4, TextureFormat.DXT1, isMinimazed);
            if (!Tex2D.LoadImage(FileData))
            {
                Tex2D = new Texture2D(4, 4, TextureFormat.ARGB32, isMinimazed);
                if (!Tex2D.LoadImage(FileData))
                {
                    return defaultValue;
                }
            }
            if (Tex2D)
                return Sprite.Create(Tex2D, new Rect(0, 0, Tex2D.width, Tex2D.height), new Vector2(0, 0), PixelsPerUnit);
            return null;
        }

        /// <summary>
        /// Uses unscaled time, so it still runs when timeScale is 0.
        /// </summary>
        public static IEnumerator UniversalTimeLerp(float startValue, float endValue, float forTime, changeParametr func)
        {
            float ind = 0;
            while (ind < 1)
            {
                func(Mathf.Lerp(startValue, endValue, ind));
                yield return null;
                ind += Time.unscaledDeltaTime / forTime;
            }
            // The last call always lands exactly on endValue, whatever the last frame step was.
            func(endValue);
        }

        public static IEnumerator DoAfterSeconds(float waitSecond, Action proc)
        {
			// A wait of half of float.MaxValue or more means never: proc is not called.
			if (waitSecond >= float.MaxValue / 2)
				yield break;
            yield return new WaitForSeconds(waitSecond);
            proc();
        }

        static float kEpsilonNormalSqrt = 1e-15F;

        // Returns the dot product of two vectors.
        static float Dot(Vector2 lhs, Vector2 rhs)
        {
            return lhs.x * rhs.x + lhs.y * rhs.y;
        }
        // Returns the angle in degrees between /from/ and /to/.
        static float Angle(Vector2 from, Vector2 to)
        {
            float denominator = Mathf.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            // A zero-length vector yields 0 instead of dividing by zero.
            if (denominator < kEpsilonNormalSqrt)
                return 0F;

            // Clamping keeps rounding from pushing Acos outside its domain and returning NaN.
            float dot = Mathf.Clamp(Dot(from, to) / denominator, -1F, 1F);
            return Mathf.Acos(dot) * Mathf.Rad2Deg;
        }

        // The smaller of the two possible angles between the two vectors is returned, therefore the result will never be greater than 180 degrees or smaller than -180 degrees.
        // If you imagine the from and to vectors as lines on a piece of paper, both originating from the same point, then the /axis/ vector would point up out of the paper.
        // The measured angle between the two vectors would be positive in a clockwise direction and negative in an anti-clockwise direction.
        static float SignedAngle(Vector2 from, Vector2 to)
        {
            float unsigned_angle = Angle(from, to);

            // Sign of the 2D cross product; Mathf.Sign returns 1 for 0, so parallel vectors count
            // as positive.
            float sign = Mathf.Sign(from.x * to.y - from.y * to.x);
            return unsigned_angle * sign;
        }

        static Vector2 baseV = new Vector2(-Mathf.Sin(0.3926991f), 1);
        public static float AngleByVector(Vector2 delta)
        {
            // Maps the signed angle from -180..180 onto 0..8; a delta along baseV gives 4.
            return (180 - SignedAngle(baseV, delta)) / 360 * 8;
        }

        public static IEnumerator UniversalPingPongLerp(float startValue, float endValue, float forTime, bool single_time, changeParametr func)
        {
            // Repeats forever unless single_time is set; each pass ends by calling func with
            // startValue.
            do
            {
                yield return UniversalLerp(startValue, endValue, forTime, func);
                yield return UniversalLerp(endValue, startValue, forTime, func);
                func(startValue);
            }
            while (!single_time);
        }

        /// <summary>
        /// Uses scaled time, so it stops while timeScale is 0.
        /// </summary>
        public static IEnumerator UniversalLerp(float startValue, float endValue, float forTime, changeParametr func)
        {
            float ind = 0;
            while (ind < 1)
            {
                func(Mathf.Lerp(startValue, endValue, ind));
                yield return null;
                ind += Time.deltaTime / forTime;
            }
            func(endValue);
        }

        public static IEnumerator UniversalLerp(Vector3 startValue, Vector3 endValue, float forTime, changeVector func)
        {
            float ind = 0;
            while (ind < 1)
            {
                func(Vector3.Lerp(startValue, endValue, ind));
                yield return null;
                ind += Time.deltaTime / forTime;
            }
            func(endValue);
        }

        private static readonly float sqrt2 = Mathf.Sqrt(2);
        public static Quaternion DirectionByVector2(Vector2 vector)
        {
            // Screen y goes to z and is stretched by sqrt 2: (1, 1) becomes (1, 0, 1.414).
            var direction = new Vector3(vector.x, 0, vector.y*sqrt2);
            return Quaternion.FromToRotation(Vector2.left, direction);
        }
    }
}
