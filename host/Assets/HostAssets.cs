using EasyBuild;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The ScriptableObject data the game loads by path, made in code in its plainest working form and
    /// registered with Resources once.
    /// </summary>
    public static class HostAssets
    {
        static RuntimeBuildConfig _buildConfig;

        public static RuntimeBuildConfig BuildConfig => _buildConfig;

        public static void Register()
        {
            if (_buildConfig == null)
            {
                _buildConfig = ScriptableObject.CreateInstance<RuntimeBuildConfig>();
                _buildConfig.name = "RuntimeBuildConfig";
                _buildConfig.ProjectName = "Elk";
                _buildConfig.Version = "1.0";
                _buildConfig.CompanyName = "";
                _buildConfig.ShowWatermark = true;
            }
            Resources.Register("EasyBuild/RuntimeBuildConfig", _buildConfig);
        }
    }
}
