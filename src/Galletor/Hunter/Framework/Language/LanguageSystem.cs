using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Framework.Language
{
    /// <summary>
    /// The game's texts, from the language table that arrives with the static data; until it
    /// arrives, the copy the last download left in the cache. A text that is not in the table
    /// shows its key. Also the sensitive-word check and the game's settings file.
    /// </summary>
    public class LanguageSystem : Singleton<LanguageSystem>
    {
        /// <summary>
        /// The settings file that ships with the game, under Resources.
        /// </summary>
        private const string UPGRADE_CONFIG_PATH = "Configs/UpgradeConfig";

        /// <summary>
        /// Where DataUpdateUtil notes the cache file of the last language table it downloaded.
        /// </summary>
        private const string LANGUAGE_CACHE_KEY = "DefaultLanguaueConfigName";

        private const string SENSITIVE_SECTION = "sensitive";

        /// <summary>
        /// The language table that ships with the game, under the language's Resources folder.
        /// </summary>
        private const string LANGUAGE_PATH = "Configs/Language";

        private Dictionary<string, Dictionary<string, string>> mTexts = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Longest first, so a word is masked whole before a shorter word inside it is looked at.
        /// </summary>
        private List<string> mSensitiveWords = new List<string>();

        public LanguageSystem()
        {
            // Until a table has been downloaded, the one that ships with the game.
            string cacheName = PlayerPrefs.GetString(LANGUAGE_CACHE_KEY, string.Empty);
            bool cached = !string.IsNullOrEmpty(cacheName) && SFile.check_file_exsit(cacheName);
            try
            {
                string json = cached ? SFile.file_get_contents(cacheName, string.Empty) : ResourcesUtil.Load(ResourceManager.GetPath(false, true, LANGUAGE_PATH)).ToString();
                UpdateLanguage(JsonMapper.ToObject<LanguageVO[]>(json));
            }
            catch (Exception e)
            {
                Debug.LogWarning("LanguageSystem, language table unreadable: " + cacheName + " " + e.Message);
            }
        }

        #region 文本
        /// <summary>
        /// Replaces the whole table.
        /// </summary>
        public void UpdateLanguage(LanguageVO[] languages)
        {
            Dictionary<string, Dictionary<string, string>> texts = new Dictionary<string, Dictionary<string, string>>();
            List<string> words = new List<string>();
            foreach (LanguageVO vo in languages)
            {
                if (vo == null || vo.section == null || vo.key == null)
                {
                    continue;
                }
                if (vo.section == SENSITIVE_SECTION)
                {
                    if (!string.IsNullOrEmpty(vo.value))
                    {
                        words.Add(vo.value);
                    }
                    continue;
                }
                Dictionary<string, string> section;
                if (!texts.TryGetValue(vo.section, out section))
                {
                    section = new Dictionary<string, string>();
                    texts.Add(vo.section, section);
                }
                // A later row of the same key wins.
                section[vo.key] = vo.value ?? string.Empty;
            }
            mTexts = texts;
            mSensitiveWords = words.Distinct().OrderByDescending(word => word.Length).ToList();
        }

        public string getText(string section, string key)
        {
            Dictionary<string, string> texts;
            string text;
            if (section != null && key != null && mTexts.TryGetValue(section, out texts) && texts.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        /// <summary>
        /// The text with {0}, {1} ... replaced by the arguments in order. Other braces are left as
        /// they are, and a placeholder without an argument stays in the text.
        /// </summary>
        public string getReplaceTxt(string section, string key, params object[] args)
        {
            string text = getText(section, key);
            if (args == null || text == null)
            {
                return text;
            }
            for (int i = 0; i < args.Length; i++)
            {
                text = text.Replace("{" + i + "}", args[i] == null ? string.Empty : args[i].ToString());
            }
            return text;
        }
        #endregion

        #region 屏蔽词
        /// <summary>
        /// The content with every sensitive word masked by as many '*'.
        /// </summary>
        public string FilterSensitive(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return content;
            }
            foreach (string word in mSensitiveWords)
            {
                int index = content.IndexOf(word, StringComparison.OrdinalIgnoreCase);
                while (index >= 0)
                {
                    content = content.Substring(0, index) + new string('*', word.Length) + content.Substring(index + word.Length);
                    index = content.IndexOf(word, index + word.Length, StringComparison.OrdinalIgnoreCase);
                }
            }
            return content;
        }

        /// <summary>
        /// The first sensitive word the content holds, or empty when it holds none.
        /// </summary>
        public string GetSensitiveString(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            foreach (string word in mSensitiveWords)
            {
                if (content.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return word;
                }
            }
            return string.Empty;
        }
        #endregion

        #region 配置
        /// <summary>
        /// The settings file that ships with the game: one JSON object of names and values
        /// (ServerName, PlatFormName, EditionNumber, the server addresses). Read anew on each call;
        /// empty when the file is missing or unreadable.
        /// </summary>
        public Dictionary<string, string> InitUpgradeConfig()
        {
            Dictionary<string, string> config = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>(UPGRADE_CONFIG_PATH);
            if (asset == null)
            {
                Debug.LogError("LanguageSystem, settings file missing: " + UPGRADE_CONFIG_PATH);
                return config;
            }
            try
            {
                JsonData data = JsonMapper.ToObject(asset.text);
                foreach (string key in data.Keys)
                {
                    JsonData value = data[key];
                    config[key] = value == null ? string.Empty : (value.IsString ? (string)value : value.ToString());
                }
            }
            catch (Exception e)
            {
                Debug.LogError("LanguageSystem, settings file unreadable: " + UPGRADE_CONFIG_PATH + " " + e.Message);
            }
            return config;
        }
        #endregion
    }
}
