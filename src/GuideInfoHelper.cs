/*
 * Saves and loads per-prefab GuideInfo records as JSON in files named guide_<prefab>.bin. The
 * editor copy sits in a GuideInfo folder one level above Application.dataPath, and a runtime copy
 * sits under GuideInfo in the streaming assets path. SaveGuideInfo writes both copies,
 * GetGuideInfo reads the runtime copy through its relative path, and ExportAllGuideInfos rebuilds
 * the streaming folder from every editor file.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixberex;
using System.IO;

namespace SydaTia.Game
{
    public class GuideInfoHelper
    {
        public GuideInfoHelper()
        {

        }

        /// <summary>
        /// Creates the folder when it is absent, so this path getter also has that side effect.
        /// </summary>
        public static string GetEditorSavePath(string prefabName)
        {
            var fileName = $"guide_{prefabName}.bin";
            var savePath = $"{Application.dataPath}/../GuideInfo";
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            return $"{savePath}/{fileName}";
        }

        public static string GetRuntimeSavePath(string prefabName)
        {
            var fileName = $"guide_{prefabName}.bin";
            return $"GuideInfo/{fileName}";
        }

        public static void SaveGuideInfo(string prefabName,GuideInfo info)
        {
            SerializeHelper.SerializeJson(GetEditorSavePath(prefabName), info, false);
            var relativePath = GetRuntimeSavePath(prefabName);
            string strP = FilePath.streamingAssetsPath + relativePath;
            // Cutting at the last "/" leaves the folder part of the target path, which must exist
            // before the file is written.
            strP = strP.Remove(strP.LastIndexOf("/"));

            if (!Directory.Exists(strP))
            {
                Directory.CreateDirectory(strP);
            }

            SerializeHelper.SerializeJson(FilePath.streamingAssetsPath + relativePath , info,false);
        }

        public static GuideInfo GetGuideInfo(string prefabName)
        {
            return SerializeHelper.DeserializeJsonRelativePath<GuideInfo>(GetRuntimeSavePath(prefabName), false);
        }

        public static void ExportAllGuideInfos()
        { 
            var folderPath = $"{Application.dataPath}/../GuideInfo";
            var streamPath = Application.streamingAssetsPath + "/GuideInfo/";
            // The streaming folder is deleted with its contents and then recreated, so guide files
            // no longer in the editor folder are dropped from the export.
            DirectoryInfo sDir = new DirectoryInfo(streamPath);
            if (sDir.Exists)
                sDir.Delete(true);
            sDir.Create();

            var dir = new DirectoryInfo(folderPath);
            // Every file in the folder is read as GuideInfo, whatever its name, and written back
            // out under the same name.
            FileInfo[] files = dir.GetFiles();
            for (var i = 0; i < files.Length; i++)
            {
                var fileName = files[i].Name;
                var path = Path.Combine(folderPath, fileName);
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    var info = SerializeHelper.DeserializeJson<GuideInfo>(fs, false);
                    var exportPath = streamPath + fileName;
                    SerializeHelper.SerializeJson(exportPath, info, false);
                }
            }

            Debug.Log("Export Success");
        }

    }

    public class GuideInfo
    {
        public string Position1;
        public string Position2;
    }
}
