/*
 * Base asset for custom build settings; GetCurrent returns the runtime config's one cast to T, or
 * null.
 */
using UnityEngine;

namespace EasyBuild
{
    public class CustomBuildParameters : ScriptableObject
    {
        public static T GetCurrent<T>() where T : CustomBuildParameters
        {
            return RuntimeBuildConfig.GetInstance().customBuildParameter as T;
        }
    }
}
