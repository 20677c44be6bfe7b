using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Folders of the application, ending with "/".
    /// </summary>
    public static class FilePath
    {
        public static string streamingAssetsPath
        {
            get { return Application.streamingAssetsPath + "/"; }
        }
    }
}
