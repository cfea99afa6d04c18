/*
 * Describes a language by display name, short code and culture-style value, and offers two shared
 * static instances, English and Dutch, plus a list that holds exactly those two.
 */
using System.Collections.Generic;

namespace LorlaLiaCommon.Globalization
{
    public class Language
    {
        /// <summary>
        /// Gives a separate object whose code is "English", so it is not the same object as the
        /// static English instance, which uses "ENG".
        /// </summary>
        public Language()
        {
            Name = "English";
            ISpeakString = "English";
            Value = "";
        }

        public Language(string name, string iSpeakString, string value)
        {
            Name = name;
            ISpeakString = iSpeakString;
            Value = value;
        }

        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _ISpeakString;

        public string ISpeakString
        {
            get { return _ISpeakString; }
            set { _ISpeakString = value; }
        }
        private string _Value;

        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        static Language _English = new Language("English", "ENG", "");
        static Language _Dutch = new Language("Dutch", "NED", "nl-BE");

        /// <summary>
        /// Static initializers run in text order, so this must stay below the two fields above or
        /// the list would hold nulls.
        /// </summary>
        static List<Language> LanguageList = new List<Language>() { _English, _Dutch };



        public static List<Language> Languages
        {
            get { return LanguageList; }
        }

        public static Language English
        {
            get { return _English; }
        }

        public static Language Dutch
        {
            get { return _Dutch; }
        }
    }
}
