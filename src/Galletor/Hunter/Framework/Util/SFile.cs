/*
 * Stores and reads text and byte files under the temporary cache folder in a gamedata/ subfolder,
 * and reads text files from streaming assets first. Every path is built as a root folder, then
 * "/", then AddDictionary, then the name after UpdateFileName. HaveDictionary is fixed to true, so
 * names keep their slashes and become subfolders. SaveContentToPrefs is fixed to false, so the
 * PlayerPrefs branches never run and all content goes through files. Text writes encode to UTF-8
 * and pass to the byte writer, which creates missing folders first; text reads append ".txt",
 * while writes and byte reads do not.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Galletor.Framework.Log;

namespace Galletor.Hunter.Framework.Util
{
    class SFile
    {
        /// <summary>
        /// Runs once, before the first use of any SFile member, and logs the three Unity folders
        /// the class builds paths from.
        /// </summary>
        static SFile()
        {
            Debug.Log("streamingAssetsPath: " + Application.streamingAssetsPath);
            Debug.Log("dataPath: " + Application.dataPath);
            Debug.Log("temporaryCachePath: " + Application.temporaryCachePath);
        }

        /// <summary>
        /// 写入string
        /// </summary>
        public static void file_write_contents(string fileName, string data)
        {
            // A null or empty name returns without writing or logging anything.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            // The try also covers the byte overload, so a folder or stream failure there is logged
            // here and does not reach the caller.
            try
            {
                if (SaveContentToPrefs)
                {
                    // Only the PlayerPrefs branch renames here; the file branch leaves renaming to
                    // the byte overload, which applies UpdateFileName itself.
                    fileName = UpdateFileName(fileName);
                    // 存入PP
                    SavePlayerPref(fileName, data);
                }
                else
                {
                    // 通过file
                    byte[] content = Encoding.UTF8.GetBytes(data);
                    // No ".txt" is added here, while file_get_contents and check_file_exsit append
                    // it. Writing "cfg/item.txt" is what a later read of "cfg/item" finds, as
                    // temp/gamedata/cfg/item.txt.
                    file_write_contents(fileName, content);
                }
            }
            catch (Exception ex)
            {

                MLogger.LogError(String.Format("Write file failed -> {0} {1}", fileName, ex));
            }
        }

        /// <summary>
        /// 删除一个文件
        /// </summary>
        public static void deleteFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            // The name is used exactly as given, without the ".txt" the readers add, and only the
            // temp cache copy is deleted; a file under streaming assets is left alone.
            fileName = UpdateFileName(fileName);
            if (SaveContentToPrefs)
            {
                if (PlayerPrefs.HasKey(fileName))
                {
                    PlayerPrefs.DeleteKey(fileName);
                }
            }
            else
            {
                // 通过file
                string filePath = TempDictionary + "/" + AddDictionary + fileName;
                // A missing file is a no-op, so deleting twice does not throw.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
        }

        /// <summary>
        /// 文件是否存在
        /// </summary>
        public static bool check_file_exsit(string fileName)
        {
            // There is no empty-name guard here: null plus ".txt" gives ".txt", which is then
            // looked up like any other name.
            fileName = UpdateFileName(fileName);
            fileName += ".txt";
            if (SaveContentToPrefs)
            {
                return PlayerPrefs.HasKey(fileName);
            }
            else
            {
                // 通过file
                string localPath = StreamingDirectory + "/" + AddDictionary + fileName;
                // Streaming assets are checked before the temp cache, so a shipped file counts as
                // present even when no cached copy was ever written.
                if (File.Exists(localPath))
                {
                    return true;
                }
                localPath = TempDictionary + "/" + AddDictionary + fileName;
                return File.Exists(localPath);
            }
        }

        /// <summary>
        /// 读取string
        /// </summary>
        public static string file_get_contents(string fileName, string defaultstr = null)
        {
            // The suffix makes "cfg/item" resolve to gamedata/cfg/item.txt under streaming assets
            // or the temp cache.
            fileName += ".txt";
            // defaultstr is what the caller gets back whenever no content can be read.
            String value = defaultstr;
            if (string.IsNullOrEmpty(fileName))
            {
                return value;
            }
            fileName = UpdateFileName(fileName);
            if (SaveContentToPrefs)
            {
                // 存入PP
                value = GetPlayerPref(fileName);
                if (string.IsNullOrEmpty(value))
                {
                    value = defaultstr;
                }
            }
            else
            {
                // 通过file
                string localPath = StreamingDirectory + "/" + AddDictionary + fileName;
                // A streaming-assets copy, when present, wins over the cached one. Otherwise the
                // cache path is tried even if it is missing too, and the read below reports that.
                if (!File.Exists(localPath))
                {
                    localPath = TempDictionary + "/" + AddDictionary + fileName;
                }

				// Any read error, a missing file included, is logged as a plain message and turns
				// into defaultstr, so callers never see the exception.
				try
				{
					value = File.ReadAllText(localPath);
				}
				catch (Exception ex)
				{
					MLogger.Log("file not found " + localPath + " " + ex.ToString());
					value = defaultstr;
				}
			}
            return value;
        }


        /// <summary>
        /// Reads raw bytes from the temp cache only, with no ".txt" suffix and no streaming-assets
        /// lookup; returns null for an empty name or any read failure.
        /// </summary>
        public static byte[] file_get_contents_byte(string fileName)
        {
            byte[] value = null;
            if (string.IsNullOrEmpty(fileName))
            {
                return value;
            }
            fileName = UpdateFileName(fileName);

            // 通过file
            MLogger.Log("read " + TempDictionary + "/" + AddDictionary + fileName);
            string localPath = TempDictionary + "/" + AddDictionary + fileName;

            try
            {
                value = File.ReadAllBytes(localPath);
            }
            catch (Exception ex)
            {
                MLogger.Log("file not found " + TempDictionary + "/" + AddDictionary + fileName + " " + ex.ToString());

            }
            return value;
        }


        /// <summary>
        /// 文件夹路径
        /// </summary>
        public static string AddDictionary
        {
            // Because HaveDictionary is always true, this always yields "gamedata/", which every
            // path builder puts between the root folder and the name.
            get
            {
                if(HaveDictionary)
                {
                    return "gamedata/";
                }else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 文件名默认为路径 文件名中加入 __ 作为路径符号，保存至默认文件夹下
        /// </summary>
        private static string UpdateFileName(string fileName)
        {
            // With folders on, names pass through untouched, so "cfg/item" maps to a cfg
            // subfolder. The replacement below, reached only when HaveDictionary is false, would
            // turn "cfg/item" into "cfg_item".
            if (HaveDictionary)
            {
                return fileName;
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                return fileName.Replace("/", "_");
            }
            return fileName;
        }


        /// <summary>
        /// 是否有文件夹
        /// </summary>
        static internal bool HaveDictionary
        {
            get { return true; }
        }

        /// <summary>
        /// 是否存入PlayerPrefs
        /// </summary>
        public static bool SaveContentToPrefs
        {
            get
            {
                // Fixed to false, which sends every caller down its file branch.
                return false;
            }
        }
        /// <summary>
        /// 缓存目录
        /// </summary>
        public static string TempDictionary
        {
            get
            {
                // Writable per-app cache folder; all writes and deletes in SFile go here.
                return Application.temporaryCachePath;
            }
        }

        /// <summary>
        /// 读取用流
        /// </summary>
        public static string StreamingDirectory
        {
            get
            {
                // Read side only; nothing in SFile writes under this folder.
                return Application.streamingAssetsPath;
            }
        }


        #region pp接口
        /// <summary>
        /// 保存playerpref
        /// </summary>
        static internal void SavePlayerPref(string label, string content)
        {
            // Deleting first and then setting leaves exactly one string value under the label.
            // Save flushes PlayerPrefs to disk right away instead of waiting for the app to quit.
            if (PlayerPrefs.HasKey(label))
            {
                PlayerPrefs.DeleteKey(label);
            }
            PlayerPrefs.SetString(label, content);
            PlayerPrefs.Save();
        }

        static internal string GetPlayerPref(string label)
        {
            // A missing key gives null, which file_get_contents replaces with its default.
            if (PlayerPrefs.HasKey(label))
            {
                return PlayerPrefs.GetString(label);
            }
            return null;
        }


        #endregion

        #region file接口

        /// <summary>
        /// Writes bytes to temp/gamedata/ plus the name, creating the parent folders first.
        /// </summary>
        static internal void file_write_contents(string fileName, byte[] data)
        {
            fileName = UpdateFileName(fileName); //写缓存目录
            string filePath = TempDictionary + "/" + AddDictionary + fileName;

            Galletor.Framework.Log.MLogger.Log("write " + filePath);
            // Everything up to the last "/" is the folder: "cfg/sub/item" gives "cfg/sub/", and
            // Directory.CreateDirectory makes every missing level. A name without "/" only needs
            // the gamedata folder itself.
            int end = fileName.LastIndexOf("/");
            if (end >= 0)
            {
                string dic = fileName.Substring(0, end + 1);
                if (!Directory.Exists(TempDictionary + "/" + AddDictionary + dic))
                {
                    Directory.CreateDirectory(TempDictionary + "/" + AddDictionary + dic);
                }
            }
            else
            {
                if (!Directory.Exists(TempDictionary + "/" + AddDictionary))
                {
                    Directory.CreateDirectory(TempDictionary + "/" + AddDictionary);
                }
            }
            // FileMode.Create truncates an existing file, so a write replaces earlier content
            // instead of appending to it.
            FileStream fs = new FileStream(filePath, FileMode.Create);
            fs.Write(data, 0, data.Length);

            fs.Close();
            fs.Dispose();
        }
        /// <summary>
        /// Deletes files directly in temp/gamedata/ whose name starts with prefix; subfolders are
        /// not searched.
        /// </summary>
        public static void DeleteFilesWithNameStart(string prefix)
        {
            string mFileDir = TempDictionary + "/" + AddDictionary;
            if (!Directory.Exists(mFileDir))
            {
                return;
            }
            string[] files = Directory.GetFiles(mFileDir);
            foreach (string file in files)
            {
                // The first occurrence of prefix in the full path must sit right after the folder
                // path. If ".../gamedata/" has length L, ".../gamedata/save_1" with prefix "save_"
                // gives index L and is deleted, while "old_save_1" gives a larger index and stays.
                if (file.IndexOf(prefix) == mFileDir.Length)
                {
                    File.Delete(file);
                }
            }
        }


        /// <summary>
        /// 删除目录文件下所有文件
        /// </summary>
        public static void DeleteAllFilesInDictionary(string path)
        {
            Debug.LogError("deletepath"+ path);
            // path is appended right after "gamedata/", so "cfg" means .../gamedata/cfg. Only
            // files directly in it are deleted; subfolders and the folder itself remain.
            string mFileDir = TempDictionary + "/" + AddDictionary + path;
            if (!Directory.Exists(mFileDir))
            {
                Debug.LogError("不存在");
                return;
            }
            string[] files = Directory.GetFiles(mFileDir);
            foreach (string file in files)
            {
                File.Delete(file);
            }
        }

		/// <summary>
		/// 获取目录下文件数
		/// </summary>
		public static int GetFileNumInDic(string path)
		{
			// Counts only files directly in the folder, not those in subfolders; a missing folder
			// counts as 0.
			string mFileDir = TempDictionary + "/" + AddDictionary + path;
			if (!Directory.Exists(mFileDir))
			{
				return 0;
			}
			string[] files = Directory.GetFiles(mFileDir);
			return files.Length;
		}

        public static string GetPath() 
        {
            // Ends with "/", so a file name can be appended directly.
            return TempDictionary + "/" + AddDictionary;
        }
        #endregion
    }
}
