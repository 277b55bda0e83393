/*
 * Opens the .htm help file named after the executing assembly at an anchor built from the form's
 * name, and shows any error in a message box.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace PIC
{
    internal sealed class ICHelp
    {
        private ICHelp() { }

        public static void ShowHelp(Form AForm)
        {
            string HelpFile;
            HelpFile = Path.ChangeExtension(Assembly.GetExecutingAssembly().GetName().CodeBase, ".htm");
            // The anchor is the form name minus its first four characters.
            string TopicId = AForm.Name.Substring(4, AForm.Name.Length - 4);
            try
            {
                Help.ShowHelp(AForm, HelpFile + "#" + TopicId);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ICConst.AppTitle);
            }

        }

    }
}
