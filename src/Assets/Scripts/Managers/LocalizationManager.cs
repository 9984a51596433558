/*
 * Loads per-language UI strings from an XML resource and looks them up by ID. init must be called
 * on the lazily created shared instance before any lookup. It builds one table per language code
 * and maps a Unity language name to the current code. GetText reads from those tables, and
 * GetApplicationSystemLanguage reports the device language through Android's Java Locale, falling
 * back to Unity's.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class LocalizationManager
{
    public static LocalizationManager instance;

    private Dictionary<string, Dictionary<string, string>> localizedContent;
    /// <summary>
    /// Every code here must name a field on the XML node type, because initStrings reads the values
    /// by reflection under these names.
    /// </summary>
    private string[] languages = new string[7] { "en", "de", "fr", "es", "pt", "it", "ru" };
    /// <summary>
    /// Keys are English language names as SystemLanguage values print them, and values are the
    /// codes used as table keys.
    /// </summary>
    private Dictionary<string, string> unityLanguages = new Dictionary<string, string>();
    private string _currentLanguage = "en";

    public LocalizationManager()
    {
        unityLanguages.Add("English", "en");
        unityLanguages.Add("German", "de");
        unityLanguages.Add("French", "fr");
        unityLanguages.Add("Spanish", "es");
        unityLanguages.Add("Portuguese", "pt");
        unityLanguages.Add("Italian", "it");
        unityLanguages.Add("Russian", "ru");
    }

    /// <summary>
    /// Creates the instance on first access; it holds no strings until init runs.
    /// </summary>
    public static LocalizationManager i
    {
        get
        {
            if (instance == null)
            {
                instance = new LocalizationManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Returns an empty string instead of throwing when the current language or the ID is missing.
    /// </summary>
    public string GetText(string ID)
    {
        try
        {
            return localizedContent[_currentLanguage][ID];
        }
        catch (KeyNotFoundException)
        {
            return string.Empty;
        }
    }

    public string GetText(string language, string ID)
    {
        try
        {
            return localizedContent[language][ID];
        }
        catch (KeyNotFoundException)
        {
            return string.Empty;
        }
    }

    public void initStrings()
    {
        // For each language code, one table is built by reading the same-named field from every
        // node. Ids must be unique, since Dictionary.Add throws on a repeat.
        System.Xml.Serialization.XmlSerializer deserializer = new System.Xml.Serialization.XmlSerializer(typeof(XMLLocalizedStringContainer));

        TextAsset textAsset = Resources.Load("localized_texts/text") as TextAsset;

        System.IO.Stream stream = new System.IO.MemoryStream(textAsset.bytes, false);

        XMLLocalizedStringContainer strings = deserializer.Deserialize(stream) as XMLLocalizedStringContainer;
        stream.Close();

        for (int i = 0; i < languages.Length; i++)
        {
            Dictionary<string, string> temp = new Dictionary<string, string>();

            string str = languages[i];

            //Loop over strings in the file
            for (int n = 0; n < strings.xmlLocalizedStringNodes.Count; n++)
            {
                Type type = strings.xmlLocalizedStringNodes[n].GetType();

                FieldInfo info = type.GetField(str);

                string value = (string)info.GetValue(strings.xmlLocalizedStringNodes[n]);

                temp.Add(strings.xmlLocalizedStringNodes[n].id, value);
            }

            localizedContent.Add(str, temp);
        }
    }

    public static SystemLanguage GetApplicationSystemLanguage()
    {
        string locale = "English";

        try
        {
            // Asks Java for the default locale's language name written in US English, such as
            // "German", so that it can be parsed as a SystemLanguage name. Any failure of the Java
            // calls returns Unity's own reading instead.
            AndroidJavaClass cls_Locale = new AndroidJavaClass("java/util/Locale");
            AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
            AndroidJavaObject obj_Country = cls_Locale.GetStatic<AndroidJavaObject>("US");
            locale = obj_Locale.Call<string>("getDisplayLanguage", obj_Country);
        }
        catch
        {
            return Application.systemLanguage;
        }

        SystemLanguage language;

        try
        {
            // A name with no matching enum member gives Unknown.
            language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), locale);
        }
        catch
        {
            language = SystemLanguage.Unknown;
        }

        return language;
    }

    public void init(string currentLanguage)
    {
        // A fresh table on each call, so init can run again without duplicate-key errors from
        // initStrings.
        localizedContent = new Dictionary<string, Dictionary<string, string>>();

        initStrings();

        string comapredLang = string.Empty;

        // E.g. "Russian" selects "ru"; a name outside the seven, such as "Japanese", falls back to
        // "en".
        if (unityLanguages.TryGetValue(currentLanguage, out comapredLang))
        {
            _currentLanguage = comapredLang;
        }
        else
        {
            _currentLanguage = "en";
        }

    }
}
