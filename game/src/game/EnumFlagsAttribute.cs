/*
 * Data-less marker attribute, applied to the build type field of GameControllerConfig.
 */
using UnityEngine;

namespace game
{
    public class EnumFlagsAttribute : PropertyAttribute
    {
        public EnumFlagsAttribute()
        {
        }
    }
}
