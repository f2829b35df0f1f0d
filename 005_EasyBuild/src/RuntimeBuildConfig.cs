/*
 * Asset holding project, version and watermark settings, loaded once from Resources and cached
 * statically.
 */
using UnityEngine;

namespace EasyBuild
{
    public class RuntimeBuildConfig : ScriptableObject
    {
        public string ProjectName;
        public string Version;
        public string CompanyName;
        public bool ShowWatermark = false;
        public string BuildFor = "";
        public CustomBuildParameters customBuildParameter;

        static RuntimeBuildConfig config;
        public static RuntimeBuildConfig GetInstance()
        {
            // Unity's bool check treats a destroyed asset as missing, so it reloads; a failed load
            // leaves null and retries.
            if (!config)
            {
                config = Resources.Load<RuntimeBuildConfig>("EasyBuild/RuntimeBuildConfig");
            }
            return config;
        }
    }
}
