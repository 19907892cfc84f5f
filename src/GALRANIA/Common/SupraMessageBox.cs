/*
 * Shows DevExpress message boxes meant to stay above other windows: each Show call builds a form,
 * runs InitializeComponent on it, shows it modally and disposes it. Question calls get Yes and No
 * buttons with the question icon; other calls get a single OK button and, unless an icon is
 * passed, the error icon.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;

namespace GALRANIA.Common
{
    #region SupraMessageBox
    /// <summary>Message box that is shown top-most.</summary>
    public class SupraMessageBox : XtraMessageBoxForm
    {
        private System.ComponentModel.IContainer components;

        public SupraMessageBox()
        {
        }

        #region Show()

        internal static DialogResult Show(UserLookAndFeel lookAndFeel, String text, String caption)
        {
            // Default button index 1 selects No, the second entry of the Yes/No array.
            return SupraMessageBox.Show(lookAndFeel, text, caption, 1);
        }

        internal static DialogResult Show(UserLookAndFeel lookAndFeel, String text, String caption, int defaultButton)
        {
            using (SupraMessageBox form = new SupraMessageBox())
            {
                // The constructor leaves the form uninitialized; this call sets TopMost and hooks
                // the Load handler, so it must come before the dialog is shown.
                form.InitializeComponent();
                return form.ShowMessageBoxDialog(new XtraMessageBoxArgs(lookAndFeel, (IWin32Window)null, text, caption, new DialogResult[] { DialogResult.Yes, DialogResult.No }, SystemIcons.Question, defaultButton));
            }
        }

        internal static DialogResult Show(UserLookAndFeel lookAndFeel, String text, String caption, bool question)
        {
            if (question)
            {
                return Show(lookAndFeel, text, caption);
            }

            return Show(lookAndFeel, text, caption, question, SystemIcons.Error);
        }

        /// <summary>
        /// When question is true the icon argument is ignored and the Yes/No box is shown.
        /// </summary>
        internal static DialogResult Show(UserLookAndFeel lookAndFeel, String text, String caption, bool question, Icon icon)
        {
            if (question)
            {
                return Show(lookAndFeel, text, caption);
            }
            using (SupraMessageBox form = new SupraMessageBox())
            {
                form.InitializeComponent();
                return form.ShowMessageBoxDialog(new XtraMessageBoxArgs(lookAndFeel, (IWin32Window)null, text, caption, new DialogResult[] { DialogResult.OK }, icon, 0));
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs once the form's window handle exists and raises that window through
        /// Utilities.SetWindowTopMost.
        /// </summary>
        private void SupraMessageBox_Load(object sender, EventArgs e)
        {
            Utilities.SetWindowTopMost(this.Handle);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "SupraMessageBox";
            this.Text = "SupraMessageBox";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.SupraMessageBox_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
    #endregion
}
