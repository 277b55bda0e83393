using System;
using System.Windows.Forms;

namespace PIC
{
    static class Program
    {
        /// <summary>
        /// Opens the database beside the executable, asks for registration and activation until
        /// both hold, then shows the search form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            if (!DataStore.Singleton.Initialise(DataStore.GetDataBaseName(), ""))
            {
                MessageBox.Show("No database was found", ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            if (!ICReg.Singleton.IsRegistered || !ICReg.Singleton.IsActivated)
            {
                using (FormRegistration frm = new FormRegistration())
                    frm.ShowDialog();
                if (!ICReg.Singleton.IsRegistered || !ICReg.Singleton.IsActivated)
                    return;
            }
            Application.Run(new FormMain());
        }
    }
}
