/*
 * Central place for folder paths. It provides a per-platform bundle output folder under
 * StreamingAssets, source, table and JSON folders under the project data or persistent data paths,
 * and a project-relative modules folder.
 */
using UnityEngine;

namespace EvriDor.Tools
{
    public class WPath
    {
        #region 当前平台 数据加载(打包)时的平台路径 根目录
        public static string ABBuildOutPutDir(RuntimePlatform platform)
        {
            string platformFolder = null;
            // Only Android, iOS, macOS and Windows are mapped; any other platform leaves
            // platformFolder null, so the method returns null. Editor and player on the same OS
            // share one folder.
            switch (platform)
            {
                case RuntimePlatform.Android:    
                    platformFolder = Application.streamingAssetsPath + "/WAB/Android";
                    break;
                case RuntimePlatform.IPhonePlayer:
                    platformFolder = Application.streamingAssetsPath + "/WAB/iOS";
                    break;
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    platformFolder = Application.streamingAssetsPath + "/WAB/OSX";
                    break;
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    platformFolder = Application.streamingAssetsPath + "/WAB/Windows";
                    break;
            }
            return platformFolder;
        }
        #endregion

        #region 生成资源路径
        public static string SrcABDir
        {
            get
            {
                return Application.dataPath + "/Res/WAB";
            }
        }

        #endregion

        #region 生成表格路径
        public static string CsvFilePath
        {
            get
            {
                // Ends in a slash, so a file name can be appended directly.
                return Application.persistentDataPath + "/Res/CSV/";
            }
        }

        public static string CsvCreateClassPath
        {
            get
            {
                // Unlike CsvFilePath this has no trailing slash, so a caller appending a file name
                // must add the separator itself.
                return Application.persistentDataPath;
            }
        }
        #endregion

        #region 生成Json

        public static string JsonFilePath
        {
            get
            {
                return Application.persistentDataPath + "/Res/Json/";
            }
        }

        #endregion

        #region 生成模块化代码路径
        public static string CreateModulesPath
        {
            get
            {
                // Relative to the project root, unlike the absolute paths above.
                return "Assets/EvriDor/Framework/Modules/";
            }
        }

        #endregion

        #region 生成预设路径
        public static string CreateUIPath
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion
    }
}
