// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the handheld's soft keyboard (a device that
// this machine does not have). It keeps the Enabled state, raises EnabledChanged when it changes,
// and reports the screen's working area less a fixed keyboard height.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        private const int KeyboardHeight = 80;
        private bool FEnabled;

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return FEnabled; }
            set
            {
                if (FEnabled == value)
                    return;
                FEnabled = value;
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }

        public Rectangle VisibleDesktop
        {
            get
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                return new Rectangle(area.X, area.Y, area.Width, area.Height - KeyboardHeight);
            }
        }
    }
}
