using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GarnoNo
{
    public static class RubyExtensionMethods
    {
        private static readonly string[] Suffixes = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

        /// <summary>
        /// Shortens a number with a thousands suffix: 850 gives "850", 1500 gives "1.5K", 2300000
        /// gives "2.3M".
        /// </summary>
        public static string AbbrivateNum(this double num)
        {
            var index = 0;
            while (Math.Abs(num) >= 1000 && index < Suffixes.Length - 1)
            {
                num /= 1000;
                index++;
            }

            return num.ToString("0.#", CultureInfo.InvariantCulture) + Suffixes[index];
        }

        /// <summary>
        /// Minutes and seconds, with hours in front once there are any: "04:05", "1:02:03".
        /// </summary>
        public static string TimeFormat(this TimeSpan time)
        {
            return time.TotalHours >= 1
                ? string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
                : string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
        }

        public static T GetRandom<T>(this IList<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        public static void Shuffle<T>(this IList<T> list)
        {
            for (var i = list.Count - 1; i > 0; i--)
            {
                var j = UnityEngine.Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }

        public static Color ChangeAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        public static void SetY(this Transform transform, float y)
        {
            var position = transform.position;
            transform.position = new Vector3(position.x, y, position.z);
        }

        public static void SetZ(this Transform transform, float z)
        {
            var position = transform.position;
            transform.position = new Vector3(position.x, position.y, z);
        }

        /// <summary>
        /// Pushes the body away from the position, weaker with distance and not at all beyond the
        /// radius.
        /// </summary>
        public static void AddExplosionForce(this Rigidbody2D body, float force, Vector3 position, float radius)
        {
            Vector2 direction = body.transform.position - position;
            var distance = direction.magnitude;
            if (distance > radius)
            {
                return;
            }

            body.AddForce(direction.normalized * force * (1f - distance / radius));
        }
    }
}
