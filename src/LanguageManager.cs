/*
 * Loads localized strings once, from a Chinese or English XML TextAsset supplied by BootStrap,
 * into a static table from int keys to strings, then answers lookups by key. A lookup returns an
 * empty string when the table failed to load or the key is absent. getChapterName maps scene names
 * to fixed keys.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;
using Game;
using System.Xml;

public class LanguageManager : Singleton<LanguageManager>
{
    /// <summary>
    /// Static, so the table is built once and shared even if another instance is constructed.
    /// </summary>
    private static Dictionary<int, string> _langHash;

    protected LanguageManager()
    {
        init();
    }

    private void init()
    {
        if (_langHash == null)
        {
            var boot = ABootStrap.GetInstance<BootStrap>();
            TextAsset xmlText = null;
            bool isChinese = false;
            string lan = string.Empty;
            if (!string.IsNullOrEmpty(lan))
            {
                //simplified=简体 tchinese=繁体
                isChinese = lan.Equals("schinese");
            }
            else
            {
                // Simplified, traditional and generic Chinese system languages all select the
                // Chinese file.
                isChinese = Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional;
            }

            if(isChinese){
                xmlText = boot.langCNText;
            }
            else{
                xmlText = boot.langENText;
            }
            
            // With no asset the table stays null, and every getLocalization call then returns an
            // empty string.
            if (xmlText == null)
            {
                return;
            }

            _langHash = new Dictionary<int, string>();
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver set, external DTDs or entities referenced by the XML are not
            // fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlText.text);
            XmlNodeList itemList = xmlDoc.GetElementsByTagName("Lang");
            for (int i = 0, n = itemList.Count; i < n; i++)
            {
                XmlElement e = itemList.Item(i) as XmlElement;
                int key = (e.GetAttribute("key")).toInt();
                string v = e.GetAttribute("value");
                // Duplicate keys keep the first value and log an error; for example, two Lang
                // elements with key 5 leave the first one's value in the table.
                if (!_langHash.ContainsKey(key))
                {
                    _langHash.Add(key, v);
                }
                else
                {
                    Debug.LogError("读取Lang的xml文件存在多个key： " + key);
                }
            }
        }
    }

    public string getLocalization(int key)
    {
        if (_langHash == null)
        {
            return string.Empty;
        }

        if (_langHash.ContainsKey(key))
        {
            return _langHash[key];
        }
        else
        {
            return string.Empty;
        }
    }

    public string getChapterName(string sceneName)
    {
        // Chapter0 uses key 901, Chapter1 to Chapter3 all use key 902, and any other name returns
        // an empty string.
        if (sceneName.Equals("Chapter0"))
        {
            return getLocalization(901);
        }
        else if (sceneName.Equals("Chapter1"))
        {
            return getLocalization(902);
        }
        else if (sceneName.Equals("Chapter2"))
        {
            return getLocalization(902);
        }
        else if (sceneName.Equals("Chapter3"))
        {
            return getLocalization(902);
        }

        return string.Empty;
    }
}
