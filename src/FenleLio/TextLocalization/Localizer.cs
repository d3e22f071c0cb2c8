/*
 * Looks up display text by id in one of two data tables, UI text or hints, and returns the English
 * column whatever language is selected. LocalizerData wraps one piece of text. It keeps the
 * unformatted string together with its id and type. Each time the text is set, it pushes the
 * formatted result to its OnTextChanged listeners. An unknown id logs an error and returns the id
 * itself, so a missing entry shows its id on screen instead of failing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using FenleLio.Singletons;

namespace FenleLio.TextLocalization
{
    //------------------------------------------------------------------------------
    // Localizer
    //
    // This is the manager of the Localization service.
    //
    public class Localizer : SingletonAsset<Localizer>
    {
        public SFTextLocalized sfTextData;
        public SFHintsInfo sfHintsInfo;

        /// <summary>
        /// Reads the system language but always returns English.
        /// </summary>
        Language defaultLanguage
        {
            get
            {
                SystemLanguage sysLang = Application.systemLanguage;

                return Language.English;
            }
        }

        public static Language currentLanguage
        {
            get
            {
                // The choice persists in PlayerPrefs. When nothing is saved, defaultLanguage
                // (English) is used, which touches Instance.
                return (Language)PlayerPrefs.GetInt("Localizer:SelectedLanguage", (int)Instance.defaultLanguage);
            }

            set
            {
                PlayerPrefs.SetInt("Localizer:SelectedLanguage", (int)value);
            }
        }

        /// <summary>
        /// With parameters, the looked-up text is used as a format string: "{0} wins" with "3"
        /// gives "3 wins". A placeholder index beyond the parameters makes string.Format throw.
        /// </summary>
        public static string GetString(string id, TextType textType = TextType.SwipeFighters, params string[] formatParams)
        {
            if (formatParams != null && formatParams.Length > 0)
            {
                return string.Format(GetString(id, textType), formatParams);
            }
            else
            {
                return GetString(id, textType);
            }
        }

        /// <summary>
        /// Only SwipeFighters (the UI text) and Hints are searched. Any other TextType, such as None,
        /// goes straight to the error and returns the id.
        /// </summary>
        static string GetString(string id, TextType textType)
        {
            if (textType == TextType.SwipeFighters)
            {
                SFTextLocalizedData entry = Instance.sfTextData.dataArray.Get(j => j.Localizerid == id);
                if (entry != null) return GetStringFromUIText(entry);
            }
            else if (textType == TextType.Hints)
            {
                SFHintsInfoData entry = Instance.sfHintsInfo.dataArray.Get(j => j.Localizerid == id);
                if (entry != null) return GetStringFromUIText(entry);
            }

            Debug.LogError("Could not find localizer id: " + id);

            return id;
        }

        /// <summary>
        /// Both overloads ignore currentLanguage and read only the English column.
        /// </summary>
        static string GetStringFromUIText(SFTextLocalizedData entry) 
		{
            return entry.English;
        }

        static string GetStringFromUIText(SFHintsInfoData entry)
        {
            return entry.English;
        }
    }

    [Serializable]
    public class LocalizerData
    {
        [TextArea(3, 10)]
        [SerializeField] private string text;
        [SerializeField] private TextType textType;
        [SerializeField] private string localizerId;

        /// <summary>
        /// The field initializer runs before every constructor body. The parameterless constructor
        /// then replaces that event, while the other constructors rely on the initializer.
        /// </summary>
        public UnityEventString OnTextChanged = new UnityEventString();

        public LocalizerData()
        {
            OnTextChanged = new UnityEventString();
        }

        /// <summary>
        /// The listener is added before SetText, so it receives the initial text.
        /// </summary>
        public LocalizerData(string localizerId, TextType textType, UnityAction<string> onTextChanged, params string[] formatParams)
        {
            OnTextChanged.AddListener(onTextChanged);

            SetText(localizerId, textType, formatParams);
        }

        /// <summary>
        /// No listener exists yet, so the event raised by SetText reaches nobody.
        /// </summary>
        public LocalizerData(string nonLocalizedText)
        {
            SetText(nonLocalizedText);
        }

        public string Text
        {
            get
            {
                return text;
            }
        }

        public TextType TextType
        {
            get
            {
                return textType;
            }
        }

        public string LocalizerId
        {
            get
            {
                return localizerId;
            }
        }

        /// <summary>
        /// The text is stored unformatted, so later SetTextParams or GetText calls can apply
        /// different parameters to the same template.
        /// </summary>
        public void SetText(string localizerId, TextType textType, params string[] formatParams)
        {
            this.textType = textType;
            this.localizerId = localizerId;
            text = Localizer.GetString(localizerId, textType);

            SetTextParams(formatParams);
        }

        public void SetText(string nonLocalizedText, params string[] formatParams)
        {
            // An empty id and TextType.None mark text that did not come from the tables.
            localizerId = string.Empty;
            textType = TextType.None;
            text = nonLocalizedText;

            SetTextParams(formatParams);
        }

        public void SetTextParams(params string[] formatParams)
        {
            if (formatParams != null && formatParams.Length > 0)
            {
                OnTextChanged.Invoke(string.Format(text, formatParams));
            }
            else
            {
                OnTextChanged.Invoke(text);
            }
        }

        /// <summary>
        /// Unlike SetTextParams, this returns the text without raising OnTextChanged.
        /// </summary>
        public string GetText(params string[] formatParams)
        {
            if (formatParams != null && formatParams.Length > 0)
            {
                return string.Format(text, formatParams);
            }
            else
            {
                return text;
            }
        }
    }
}
