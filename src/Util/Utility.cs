/*
 * Provides two helpers: one strips a fixed set of punctuation characters from a string, and the
 * other prepares the day's backup folder tree. CreateDirectory builds a yyyy-MM-dd folder under
 * InwardPathBackup and then one subfolder for each entry in folders, with each "\\Error" entry
 * placed beneath its message-type folder.
 */
using System;
using System.IO;
using System.Text;
using Core.Utilities;

namespace RtgsFileProcessor.Util
{
    public class Utility
    {
        #region backupfolder
        /// <summary>
        /// Subfolders created under each day's backup folder. Duplicate entries are harmless
        /// because existing folders are skipped.
        /// </summary>
        private static string[] folders = new string[]
             {
                     "Duplicate",
                     "pacs008",
                "pacs009",
                     "pacs002",
                     "pacs004",
                     "ack_nak",
                     "camt004",
                     "camt006",
                     "camt019",
                     "camt025",
                     "camt052",
                     "camt053",                 
                     "camt998",
                    "others",
                "camt054_Cr",
                     "camt054_Dr",
                     "pacs008\\Error",
                     "pacs009\\Error",
                     "pacs008\\Error",
                     "pacs009\\Error",
                     "pacs002\\Error",
                     "pacs004\\Error",
                     "ack_nak\\Error",
                     "camt004\\Error",
                     "camt006\\Error",
                     "camt019\\Error",
                     "camt025\\Error",
                     "camt052\\Error",
                     "camt053\\Error",                      
                     "camt998\\Error",
                    "others\\Error",
                "camt054_Cr\\Error",
                     "camt054_Dr\\Error",
             };
        #endregion

        /// <summary>
        /// Null, empty or whitespace-only input is returned as it is. Otherwise each character
        /// listed in IsSpecialChar is dropped and all other characters are kept, including spaces,
        /// '.', ',' and ':'. For example, "A-B/C (1)" becomes "ABC 1".
        /// </summary>
        public static string RemoveSpecialChar(string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return input;
            var sb = new StringBuilder();
            foreach (char c in input)
            {
                if (!IsSpecialChar(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns true only for the characters listed below. Any character not in the list,
        /// letters and digits included, is kept by RemoveSpecialChar.
        /// </summary>
        private static bool IsSpecialChar(char c)
        {
            switch (c)
            {
                case '~':
                case '!':
                case '@':
                case '#':
                case '$':
                case '%':
                case '^':
                case '&':
                case '*':
                case '(':
                case ')':
                case '_':
                case '+':
                case '=':
                case '{':
                case '}':
                case '[':
                case ']':
                case '/':
                case '\\':
                case ';':
                case '?':
                case '>':
                case '<':
                case '|':
                case '-':
                case '`':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Uses the local date, so a run after midnight creates the next day's tree.
        /// Directory.CreateDirectory also creates any missing parent folders, so an entry such as
        /// "pacs008\\Error" works even if its parent folder has not been made yet.
        /// </summary>
        public static void CreateDirectory()
        {
            var filepath = ProcessConstants.InwardPathBackup;



            string today = DateTime.Now.ToString("yyyy-MM-dd");
            string pattern = Path.Combine(filepath, today);

            if (!Directory.Exists(pattern))
            {
                Directory.CreateDirectory(pattern);
            }

            foreach (var folder in folders)
            {

                if (!Directory.Exists(Path.Combine(pattern, folder)))
                {
                    Directory.CreateDirectory(Path.Combine(pattern, folder));
                }
            }
        }
    }
}
