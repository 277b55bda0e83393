/*
 * Builds and manages one axis's grid of entry controls on a parent control: a label column, then
 * one column per cut, holding a match box on the first row, an exclusion box on the second and a
 * check box on the third. The constructor lays out all three rows and then hides the two lower
 * ones through SetAdvanced. SetAdvanced later shows or hides them and shifts the parent's other
 * controls to make room. The Get methods turn the boxes into strings with one character per cut, '
 * ' where nothing is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PIC
{
    /// <summary>
    /// The entry rows of one card axis in FormFindBitting: a box per cut for the known cuts and,
    /// in advanced mode, a row of cuts to rule out and a row of one-up marks.
    /// </summary>
    internal class BittingFindEntry
    {
        /// <summary>
        /// FMatch, FIgnore and FOneUp are indexed by cut position and share one length, which is
        /// why the loops and GetCodeOneUp size everything from FMatch.Length.
        /// </summary>
        private TextBox[] FMatch;
        private TextBox[] FIgnore;
        private CheckBox[] FOneUp;
        private Label[] FLabels = new Label[3];
        private string FValidChars;
        private int FRowHeight;
        private bool FAdvanced;
        private Control FParent;
        /// <summary>
        /// Every control this entry created goes in this list, so SetAdvanced can leave them in
        /// place while shifting the rest of the parent's controls, and HasFocus can check only
        /// these.
        /// </summary>
        private System.Collections.Generic.List<Control> FControls = new System.Collections.Generic.List<Control>();

        public BittingFindEntry(Series ASeries, int AAxis, Control AParent, int ATop, int ALeft, int AScale)
        {
            FParent = AParent;
            int length = ASeries.BittingLength[AAxis];
            FValidChars = new string(ASeries.Card2.Axes.Item(AAxis).Depths.GetValidChars());
            // Rows and boxes scale with AScale; with AScale 2 each row is 40 pixels high.
            FRowHeight = 20 * AScale;
            FMatch = new TextBox[length];
            FIgnore = new TextBox[length];
            FOneUp = new CheckBox[length];
            string[] captions = { (AAxis + 1).ToString(), "Not", "Up" };
            for (int row = 0; row < 3; row++)
            {
                FLabels[row] = new Label();
                FLabels[row].Text = captions[row];
                FLabels[row].Font = new Font("Tahoma", 7, FontStyle.Regular);
                FLabels[row].Bounds = new Rectangle(ALeft, ATop + row * FRowHeight, 20 * AScale, 14 * AScale);
                FLabels[row].Visible = row == 0;
                Add(FLabels[row]);
            }
            for (int i = 0; i < length; i++)
            {
                // With ALeft 0 and AScale 1 the label spans 0 to 20, cut 0 starts at 21 and cut 1
                // at 38, giving 16-wide boxes with a 1-pixel gap.
                int left = ALeft + 21 * AScale + i * 17 * AScale;
                FMatch[i] = NewBox(left, ATop, AScale);
                FIgnore[i] = NewBox(left, ATop + FRowHeight, AScale);
                FOneUp[i] = new CheckBox();
                FOneUp[i].Bounds = new Rectangle(left, ATop + 2 * FRowHeight, 16 * AScale, 18 * AScale);
                FOneUp[i].Visible = false;
                Add(FOneUp[i]);
            }
            // FAdvanced is still false here, so no controls move; the call only hides the two
            // lower rows.
            SetAdvanced(false);
        }

        private void Add(Control AControl)
        {
            FControls.Add(AControl);
            FParent.Controls.Add(AControl);
        }

        private TextBox NewBox(int ALeft, int ATop, int AScale)
        {
            TextBox box = new TextBox();
            box.Bounds = new Rectangle(ALeft, ATop, 16 * AScale, 18 * AScale);
            // One character per box, and the KeyPress filter limits typed characters to the axis's
            // symbols.
            box.MaxLength = 1;
            box.TextAlign = HorizontalAlignment.Center;
            box.KeyPress += new KeyPressEventHandler(Box_KeyPress);
            Add(box);
            return box;
        }

        /// <summary>
        /// A box takes only the axis's symbols.
        /// </summary>
        private void Box_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as Backspace pass through so a box can be cleared; any other
            // key outside FValidChars is swallowed.
            if (!char.IsControl(e.KeyChar) && FValidChars.IndexOf(e.KeyChar) < 0)
                e.Handled = true;
        }

        public int Height
        {
            get { return FAdvanced ? 3 * FRowHeight : FRowHeight; }
        }

        /// <summary>
        /// The rows of the entries below move down to make room for the two advanced rows, and
        /// back up when they are hidden.
        /// </summary>
        public void SetAdvanced(bool AAdvanced)
        {
            // The check keeps other controls from being moved twice when the mode is set to what
            // it already is.
            if (FAdvanced != AAdvanced)
            {
                // Controls at or below the bottom of this entry's first row are moved. With a
                // label top of 40 and a row height of 20, bottom is 60, and any other control with
                // Top 60 or more moves down 40 in advanced mode and back up 40 when leaving it.
                int bottom = FLabels[0].Top + FRowHeight;
                foreach (Control c in FParent.Controls)
                    if (c.Top >= bottom && !FControls.Contains(c))
                        c.Top += AAdvanced ? 2 * FRowHeight : -2 * FRowHeight;
            }
            FAdvanced = AAdvanced;
            FLabels[1].Visible = FLabels[2].Visible = AAdvanced;
            for (int i = 0; i < FMatch.Length; i++)
            {
                FIgnore[i].Visible = AAdvanced;
                FOneUp[i].Visible = AAdvanced;
            }
        }

        private static string GetCode(TextBox[] ABoxes)
        {
            char[] code = new char[ABoxes.Length];
            for (int i = 0; i < ABoxes.Length; i++)
                code[i] = ABoxes[i].Text.Trim() == "" ? ' ' : ABoxes[i].Text.Trim()[0];
            return new string(code);
        }

        public string GetCodeToMatch()
        {
            return GetCode(FMatch);
        }

        public string GetCodeToIgnore()
        {
            // In simple mode the hidden row's contents are not read, and a string of spaces of the
            // same length is returned instead.
            return FAdvanced ? GetCode(FIgnore) : new string(' ', FMatch.Length);
        }

        public string GetCodeOneUp()
        {
            char[] code = new char[FMatch.Length];
            for (int i = 0; i < FMatch.Length; i++)
                code[i] = FAdvanced && FOneUp[i].Checked ? 'X' : ' ';
            return new string(code);
        }

        public void Focus()
        {
            // An axis with no cuts has no box to focus.
            if (FMatch.Length > 0)
                FMatch[0].Focus();
        }

        public bool HasFocus()
        {
            foreach (Control c in FControls)
                if (c.Focused) return true;
            return false;
        }
    }
}
