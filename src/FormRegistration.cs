/*
 * Collects the registration and activation input and closes with OK once ICReg accepts both. The
 * constructor builds five label-and-box rows and fills the company and the read-only device code
 * from ICReg.Singleton. MenuOK_Click checks registration first, then activation; each check is
 * skipped when ICReg already reports that state. A failed check shows a message and leaves the
 * form open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PIC
{
    /// <summary>
    /// Takes the company, options and registration code, shows the device code and takes the
    /// activation code. It closes with OK once ICReg reports both registered and activated.
    /// </summary>
    internal class FormRegistration : Form
    {
        private MainMenu mainMenu1;
        private MenuItem MenuOK;
        private MenuItem MenuExit;
        private TextBox TextCompany;
        private TextBox TextOptions;
        private TextBox TextRegistrationCode;
        private TextBox TextDeviceCode;
        private TextBox TextActivationCode;
        /// <summary>
        /// Y position of the next row that AddRow lays out. It starts at 4 and grows by 26 per row,
        /// so the five rows sit at 4, 30, 56, 82 and 108.
        /// </summary>
        private int FTop = 4;

        public FormRegistration()
        {
            InitializeComponent();
            TextCompany.Text = ICReg.Singleton.CompanyName;
            TextDeviceCode.Text = ICReg.Singleton.GetDeviceHash();
        }

        private void MenuOK_Click(object sender, EventArgs e)
        {
            // TryRegistration runs only while not registered, so an already registered device
            // ignores the three registration boxes.
            if (!ICReg.Singleton.IsRegistered && !ICReg.Singleton.TryRegistration(TextCompany.Text, TextOptions.Text, TextRegistrationCode.Text))
            {
                MessageBox.Show("The registration code is not valid", ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            // This is reached only after registration has passed or was already in place.
            if (!ICReg.Singleton.IsActivated && !ICReg.Singleton.TryActivation(TextActivationCode.Text))
            {
                MessageBox.Show("The activation code is not valid", ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void MenuExit_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void FormRegistration_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ICHelp.ShowHelp(this);
            hlpevent.Handled = true;
        }

        /// <summary>
        /// The call order in InitializeComponent fixes the top-to-bottom order of the rows on
        /// screen.
        /// </summary>
        private TextBox AddRow(string ACaption, bool AReadOnly)
        {
            Label label = new Label();
            label.Text = ACaption;
            label.Bounds = new Rectangle(4, FTop + 2, 100, 16);
            TextBox box = new TextBox();
            box.Bounds = new Rectangle(106, FTop, 130, 20);
            box.ReadOnly = AReadOnly;
            Controls.Add(label);
            Controls.Add(box);
            FTop += 26;
            return box;
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new MainMenu();
            this.MenuOK = new MenuItem();
            this.MenuExit = new MenuItem();
            this.SuspendLayout();
            // mainMenu1
            this.mainMenu1.MenuItems.Add(this.MenuOK);
            this.mainMenu1.MenuItems.Add(this.MenuExit);
            // MenuOK
            this.MenuOK.Text = "OK";
            this.MenuOK.Click += new EventHandler(this.MenuOK_Click);
            // MenuExit
            this.MenuExit.Text = "Exit";
            this.MenuExit.Click += new EventHandler(this.MenuExit_Click);
            // rows
            this.TextCompany = AddRow("Company:", false);
            this.TextOptions = AddRow("Options:", false);
            this.TextRegistrationCode = AddRow("Registration code:", false);
            this.TextDeviceCode = AddRow("Device code:", true);
            this.TextActivationCode = AddRow("Activation code:", false);
            // FormRegistration
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = Color.LightSteelBlue;
            this.ClientSize = new Size(240, 268);
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.Menu = this.mainMenu1;
            this.Name = "FormRegistration";
            this.Text = ICConst.AppTitle;
            this.HelpRequested += new HelpEventHandler(this.FormRegistration_HelpRequested);
            this.ResumeLayout(false);
        }
    }
}
