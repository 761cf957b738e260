/*
 * Shows a message dialog in two ways. Overloads that take a MessageBoxIcon end in the standard
 * MessageBox.Show. Overloads that take an Image turn the MessageBoxButtons choice into a list of
 * HMessageBoxButton and pass it to the list-based Show, which builds, shows and disposes its own
 * dialog form. Every shorter overload fills the missing values with no owner, empty text, a single
 * OK button, no icon and the first button as default.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SelbeBex.HeroMessageBox
{
    /// <summary>
    /// Pulsante di un HMessageBox: testo, risultato e immagine.
    /// </summary>
    public class HMessageBoxButton
    {
        /// <summary>
        /// A button whose DialogResult stays None does not close the dialog when clicked, because a
        /// modal form only closes on a button with a result other than None.
        /// </summary>
        public string Text { get; set; } = "";
        public DialogResult DialogResult { get; set; } = DialogResult.None;
        public Image Image { get; set; }

        public HMessageBoxButton() { }
        public HMessageBoxButton(string pText, DialogResult pResult)
        {
            Text = pText;
            DialogResult = pResult;
        }
    }

    /// <summary>
    /// Message box HERO: le forme standard passano a MessageBox.Show, quella con i pulsanti propri apre un dialogo costruito qui.
    /// </summary>
    public class HMessageBox
    {
        public DialogResult Show() { return Show(null, "", "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1); }
        public DialogResult Show(string pMessage) { return Show(null, pMessage, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1); }
        public DialogResult Show(string pMessage, string pTitle) { return Show(null, pMessage, pTitle, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1); }
        public DialogResult Show(Form pOwnerForm) { return Show(pOwnerForm, "", "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1); }
        public DialogResult Show(Form pOwnerForm, string pMessage) { return Show(pOwnerForm, pMessage, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1); }
        public DialogResult Show(Form pOwnerForm, string pMessage, string pTitle) { return Show(pOwnerForm, pMessage, pTitle, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1); }
        public DialogResult Show(string pMessage, string pTitle, MessageBoxButtons pButtons) { return Show(null, pMessage, pTitle, pButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1); }
        public DialogResult Show(string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon) { return Show(null, pMessage, pTitle, pButtons, pIcon, MessageBoxDefaultButton.Button1); }
        public DialogResult Show(string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon, MessageBoxDefaultButton pDefaultButton) { return Show(null, pMessage, pTitle, pButtons, pIcon, pDefaultButton); }
        public DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, MessageBoxButtons pButtons) { return Show(pOwnerForm, pMessage, pTitle, pButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1); }
        public DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon) { return Show(pOwnerForm, pMessage, pTitle, pButtons, pIcon, MessageBoxDefaultButton.Button1); }
        public DialogResult Show(string pMessage, string pTitle, MessageBoxButtons pButtons, Image pIcon) { return Show(null, pMessage, pTitle, pButtons, pIcon, MessageBoxDefaultButton.Button1); }
        public DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, MessageBoxButtons pButtons, Image pIcon) { return Show(pOwnerForm, pMessage, pTitle, pButtons, pIcon, MessageBoxDefaultButton.Button1); }

        /// <summary>
        /// With no owner the box is shown on its own; with an owner it is shown modal to that form.
        /// </summary>
        public DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, MessageBoxButtons pButtons, MessageBoxIcon pIcon, MessageBoxDefaultButton pDefaultButton)
        {
            return pOwnerForm == null ? MessageBox.Show(pMessage, pTitle, pButtons, pIcon, pDefaultButton)
                                      : MessageBox.Show(pOwnerForm, pMessage, pTitle, pButtons, pIcon, pDefaultButton);
        }

        public DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, MessageBoxButtons pButtons, Image pIcon, MessageBoxDefaultButton pDefaultButton)
        {
            List<HMessageBoxButton> lButtons = new List<HMessageBoxButton>();
            // Each MessageBoxButtons value maps to its buttons in left-to-right order. OK, and any
            // value not listed here, gives a single OK button.
            switch (pButtons)
            {
                case MessageBoxButtons.OKCancel: lButtons.Add(new HMessageBoxButton("OK", DialogResult.OK)); lButtons.Add(new HMessageBoxButton("Cancel", DialogResult.Cancel)); break;
                case MessageBoxButtons.AbortRetryIgnore: lButtons.Add(new HMessageBoxButton("Abort", DialogResult.Abort)); lButtons.Add(new HMessageBoxButton("Retry", DialogResult.Retry)); lButtons.Add(new HMessageBoxButton("Ignore", DialogResult.Ignore)); break;
                case MessageBoxButtons.YesNoCancel: lButtons.Add(new HMessageBoxButton("Yes", DialogResult.Yes)); lButtons.Add(new HMessageBoxButton("No", DialogResult.No)); lButtons.Add(new HMessageBoxButton("Cancel", DialogResult.Cancel)); break;
                case MessageBoxButtons.YesNo: lButtons.Add(new HMessageBoxButton("Yes", DialogResult.Yes)); lButtons.Add(new HMessageBoxButton("No", DialogResult.No)); break;
                case MessageBoxButtons.RetryCancel: lButtons.Add(new HMessageBoxButton("Retry", DialogResult.Retry)); lButtons.Add(new HMessageBoxButton("Cancel", DialogResult.Cancel)); break;
                default: lButtons.Add(new HMessageBoxButton("OK", DialogResult.OK)); break;
            }
            // Maps Button1, Button2 and Button3 to index 0, 1 and 2, then clamps the index to the
            // last button. For example, YesNo with Button3 gives 2, which is clamped to 1, so No
            // is the default. The last button is always passed as the cancel one, so Esc gives
            // Cancel, No, Ignore or OK depending on the set.
            int lDefault = pDefaultButton == MessageBoxDefaultButton.Button3 ? 2 : (pDefaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0);
            return Show(pOwnerForm, pMessage, pTitle, lButtons, pIcon, lButtons[System.Math.Min(lDefault, lButtons.Count - 1)], lButtons[lButtons.Count - 1], false, true);
        }

        /// <summary>
        /// pDefaultButton and pCancelButton are matched to the list by reference, so they must be
        /// the same instances held in pButtons. An instance that is not in the list leaves the form
        /// with no accept or cancel button.
        /// </summary>
        public DialogResult Show(Form pOwnerForm, string pMessage, string pTitle, List<HMessageBoxButton> pButtons, Image pMessageIcon, HMessageBoxButton pDefaultButton, HMessageBoxButton pCancelButton, bool pShowReduceToIconButton, bool pShowCloseButton)
        {
            // A new form is built on each call and disposed when ShowDialog returns.
            using (Form lForm = new Form())
            {
                lForm.Text = pTitle;
                lForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                lForm.StartPosition = pOwnerForm == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                lForm.MinimizeBox = pShowReduceToIconButton;
                lForm.MaximizeBox = false;
                // ControlBox false hides the title bar's system buttons, including the close box.
                lForm.ControlBox = pShowCloseButton;
                // The 360x140 client area works out as follows: the 40-pixel button panel docked
                // at the bottom leaves 100 pixels, which holds the 80-pixel label starting at 12.
                lForm.ClientSize = new Size(360, 140);

                PictureBox lIcon = new PictureBox { Image = pMessageIcon, Location = new Point(12, 12), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom };
                // The label keeps its fixed 278x80 size and does not grow with the message, and
                // neither does the form.
                Label lText = new Label { Text = pMessage, Location = new Point(70, 12), Size = new Size(278, 80) };
                lForm.Controls.Add(lIcon);
                lForm.Controls.Add(lText);

                FlowLayoutPanel lPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
                // A null list gives a dialog with no buttons.
                if (pButtons != null)
                {
                    // Buttons are added from the last one backwards into a right-to-left flow,
                    // where the first added sits at the right edge. The result shows the buttons
                    // left to right in list order, for example Yes, No, Cancel for YesNoCancel.
                    for (int i = pButtons.Count - 1; i >= 0; i--)
                    {
                        // Setting the button's DialogResult makes a click close the modal form and
                        // return that value from ShowDialog.
                        Button lButton = new Button { Text = pButtons[i].Text, Image = pButtons[i].Image, DialogResult = pButtons[i].DialogResult, AutoSize = true };
                        lPanel.Controls.Add(lButton);
                        if (pButtons[i] == pDefaultButton) { lForm.AcceptButton = lButton; }
                        if (pButtons[i] == pCancelButton) { lForm.CancelButton = lButton; }
                    }
                }
                lForm.Controls.Add(lPanel);
                return pOwnerForm == null ? lForm.ShowDialog() : lForm.ShowDialog(pOwnerForm);
            }
        }
    }
}
