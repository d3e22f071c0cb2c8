/*
 * Writes a piece of text into the Text or TextMeshPro label on its own object. SetText with an id
 * and a TextType looks the text up through Localizer; SetText with a string alone shows that string
 * as it is. Either text may hold {0}-style placeholders that SetTextParams fills in later.
 */
using FenleLio.TextLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FenleLio.UI
{
    public class TextLocalizer : MonoBehaviour
    {
        public LocalizerData localizerData = new LocalizerData();

        public void SetText(string localizerId, TextType textType, params string[] formatParams)
        {
            localizerData.SetText(localizerId, textType, formatParams);
            Show(localizerData.GetText(formatParams));
        }

        public void SetText(string nonLocalizedText, params string[] formatParams)
        {
            localizerData.SetText(nonLocalizedText, formatParams);
            Show(localizerData.GetText(formatParams));
        }

        /// <summary>
        /// Does nothing while no text has been set, since there is nothing to fill in.
        /// </summary>
        public void SetTextParams(params string[] formatParams)
        {
            if (localizerData.Text != null)
                Show(localizerData.GetText(formatParams));
        }

        void Show(string text)
        {
            TMP_Text tmp = GetComponent<TMP_Text>();
            if (tmp != null)
                tmp.text = text;
            else if (GetComponent<Text>() != null)
                GetComponent<Text>().text = text;
        }
    }
}
