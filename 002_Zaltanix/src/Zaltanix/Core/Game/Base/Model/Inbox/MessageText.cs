using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Core.Game.Base.Model.Inbox
{
    /// <summary>
    /// A text with its translations, by language name ("Spanish").
    /// </summary>
    public class MessageText
    {
        public string text;
        public Dictionary<string, string> translations = new Dictionary<string, string>();

        /// <summary>
        /// The text in the device's language, or the untranslated text.
        /// </summary>
        public string GetText()
        {
            string translated;
            return translations.TryGetValue(Application.systemLanguage.ToString(), out translated) ? translated : text;
        }
    }
}
