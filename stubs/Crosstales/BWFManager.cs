// Stand-in for Crosstales' Bad Word Filter (Crosstales.BWF.BWFManager): the three calls that the
// chat menu and the nick popup make. The asset's word lists per language are not shipped, so the
// bad word source is the short list below (tests may replace it through BadWords). Words are
// found case-insensitively anywhere in the text, as a nick has no spaces between words. The other
// managers of ManagerMask (domains, capitalization, punctuation) are not called and find nothing.
using System;
using System.Collections.Generic;
using System.Text;
using Crosstales.BWF.Model;

namespace Crosstales.BWF
{
    public static class BWFManager
    {
        /// <summary>
        /// The bad words searched for, lower case.
        /// </summary>
        public static List<string> BadWords = new List<string>
        {
            "fuck", "shit", "bitch", "asshole", "bastard"
        };

        /// <summary>
        /// The replacement character of ReplaceAll.
        /// </summary>
        public static char ReplaceChar = '*';

        /// <summary>
        /// Every bad word found in the text, as written in the text, once each.
        /// </summary>
        public static List<string> GetAll( string text, ManagerMask mask = ManagerMask.All )
        {
            List<string> found = new List<string>();
            if( string.IsNullOrEmpty( text ) || !SearchesBadWords( mask ) )
                return found;

            foreach( var match in Find( text ) )
            {
                string word = text.Substring( match.Key, match.Value );
                if( !found.Contains( word ) )
                    found.Add( word );
            }
            return found;
        }

        /// <summary>
        /// The text with every bad word's letters replaced by ReplaceChar.
        /// </summary>
        public static string ReplaceAll( string text, ManagerMask mask = ManagerMask.All )
        {
            if( string.IsNullOrEmpty( text ) || !SearchesBadWords( mask ) )
                return text;

            char[] chars = text.ToCharArray();
            foreach( var match in Find( text ) )
                for( int i = match.Key; i < match.Key + match.Value; i++ )
                    chars[ i ] = ReplaceChar;
            return new string( chars );
        }

        /// <summary>
        /// The text with every occurrence of the given words between prefix and postfix.
        /// </summary>
        public static string Mark( string text, List<string> badWords, string prefix = "<b><color=red>", string postfix = "</color></b>" )
        {
            if( string.IsNullOrEmpty( text ) || badWords == null || badWords.Count == 0 )
                return text;

            var marks = FindWords( text, badWords );
            StringBuilder result = new StringBuilder();
            int position = 0;
            foreach( var match in marks )
            {
                if( match.Key < position )
                    continue;
                result.Append( text, position, match.Key - position );
                result.Append( prefix ).Append( text, match.Key, match.Value ).Append( postfix );
                position = match.Key + match.Value;
            }
            result.Append( text, position, text.Length - position );
            return result.ToString();
        }

        static bool SearchesBadWords( ManagerMask mask )
        {
            return ( mask & ( ManagerMask.All | ManagerMask.BadWord ) ) != 0;
        }

        static List<KeyValuePair<int, int>> Find( string text )
        {
            return FindWords( text, BadWords );
        }

        // Start and length of each occurrence, by start.
        static List<KeyValuePair<int, int>> FindWords( string text, List<string> words )
        {
            var found = new List<KeyValuePair<int, int>>();
            foreach( string word in words )
            {
                if( string.IsNullOrEmpty( word ) )
                    continue;
                int index = text.IndexOf( word, StringComparison.OrdinalIgnoreCase );
                while( index >= 0 )
                {
                    found.Add( new KeyValuePair<int, int>( index, word.Length ) );
                    index = text.IndexOf( word, index + word.Length, StringComparison.OrdinalIgnoreCase );
                }
            }
            found.Sort( ( a, b ) => a.Key != b.Key ? a.Key.CompareTo( b.Key ) : b.Value.CompareTo( a.Value ) );
            return found;
        }
    }
}
