/*
 * WinForms helpers: addLog adds a line to the top of a TextBox, and GetMessage joins an
 * exception's message with its inner exception's message.
 */
using System.Windows.Forms;

namespace RtgsFileProcessor
{
    public static class Extension
    {
        public static void addLog(this TextBox box, string txt)
        {
            var MAX_CHARACTER_NUMBER = 50000;
            var MIN_CHARACTER_NUMBER = 5000;
            var val = txt + "\r\n" + box.Text;
            // Once the text reaches 50000 characters it is cut to its first 5000, which keeps the
            // newest lines because new lines go on top.
            if (val.Length >= MAX_CHARACTER_NUMBER){
                val = val.Substring(0, MIN_CHARACTER_NUMBER);
            }
            box.Text = val;
        }

        public static string GetMessage(this System.Exception ex)
        {
            return ex.Message + " >> " + (ex.InnerException == null ? "" : ex.InnerException.Message);
        }
    }
}
