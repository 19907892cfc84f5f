// Stand-in for the maker's licence activation (the activation dialog and its licence server).
// No licence server can be reached here, so this one refuses every code and never activates.
using System;
using System.Drawing;
using System.Windows.Forms;
using Kofax.Eclipse.Base;

namespace CB
{
    /// <summary>The licence server: it answers whether an activation code is valid.</summary>
    public static class LicenseServer
    {
        /// <summary>Always false: this stand-in refuses every code.</summary>
        public static bool Verify(string serialNumber, string activationCode)
        {
            return false;
        }
    }

    /// <summary>Lets the user enter an activation code and sends it to the licence server.</summary>
    public class ActivationDialog : Form
    {
        private readonly IApplication m_Application;
        private readonly TextBox txtCode = new TextBox();
        private readonly Label lblAnswer = new Label { Location = new Point(12, 80), AutoSize = true, ForeColor = Color.Red };

        public ActivationDialog(IApplication application)
        {
            m_Application = application;
            Text = "Activation";
            ClientSize = new Size(360, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            Label lblSerial = new Label { Text = "Serial number: " + application.SerialNumber, Location = new Point(12, 12), AutoSize = true };
            Label lblCode = new Label { Text = "Activation code:", Location = new Point(12, 42), AutoSize = true };
            txtCode.SetBounds(110, 39, 238, 20);
            Button btnActivate = new Button { Text = "Activate", Location = new Point(192, 105) };
            Button btnClose = new Button { Text = "Close", Location = new Point(273, 105), DialogResult = DialogResult.Cancel };
            btnActivate.Click += btnActivate_Click;
            Controls.AddRange(new Control[] { lblSerial, lblCode, txtCode, lblAnswer, btnActivate, btnClose });
            AcceptButton = btnActivate;
            CancelButton = btnClose;
        }

        public string ActivationCode
        {
            get { return txtCode.Text; }
            set { txtCode.Text = value; }
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            if (!LicenseServer.Verify(m_Application.SerialNumber, ActivationCode))
            {
                lblAnswer.Text = "The activation code was refused by the licence server.";
            }
        }
    }
}
