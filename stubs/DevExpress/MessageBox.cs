// Stand-in for the DevExpress WinForms controls, built on System.Windows.Forms: the message box.
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraEditors {
	public class XtraMessageBoxArgs {
		public XtraMessageBoxArgs(UserLookAndFeel lookAndFeel, IWin32Window owner, string text, string caption, DialogResult[] buttons, Icon icon, int defaultButtonIndex) {
			Owner = owner;
			Text = text;
			Caption = caption;
			Buttons = buttons;
			Icon = icon;
			DefaultButtonIndex = defaultButtonIndex;
		}

		public IWin32Window Owner { get; }
		public string Text { get; }
		public string Caption { get; }
		public DialogResult[] Buttons { get; }
		public Icon Icon { get; }
		public int DefaultButtonIndex { get; }
	}

	// The form of a message box: the icon, the text in a label and a row of buttons.
	public class XtraMessageBoxForm : XtraForm {
		private const int Space = 12;

		// Lays the message out on this form, shows it modally and returns the clicked button.
		public DialogResult ShowMessageBoxDialog(XtraMessageBoxArgs message) {
			Text = message.Caption ?? string.Empty;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowIcon = ShowInTaskbar = false;
			StartPosition = message.Owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
			int textLeft = Space, iconHeight = 0;
			if (message.Icon != null) {
				PictureBox picture = new PictureBox { Image = message.Icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(Space, Space) };
				Controls.Add(picture);
				textLeft = picture.Right + Space;
				iconHeight = picture.Height;
			}
			Label label = new Label { UseMnemonic = false, Text = message.Text ?? string.Empty };
			Size textSize = TextRenderer.MeasureText(label.Text, Font, new Size(400, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
			label.Bounds = new Rectangle(textLeft, Space + Math.Max(0, (iconHeight - textSize.Height) / 2), textSize.Width + 4, textSize.Height);
			Controls.Add(label);
			// The buttons are centred below; their text is the name of their result: OK, Yes, No...
			DialogResult[] results = message.Buttons != null && message.Buttons.Length > 0 ? message.Buttons : new[] { DialogResult.OK };
			int rowWidth = results.Length * 81 - 6;
			int width = Math.Max(label.Right + Space, rowWidth + 2 * Space);
			int top = Math.Max(label.Bottom, Space + iconHeight) + Space;
			for (int i = 0; i < results.Length; i++) {
				Button button = new Button { Text = results[i].ToString(), DialogResult = results[i], TabIndex = i };
				button.Bounds = new Rectangle((width - rowWidth) / 2 + i * 81, top, 75, 23);
				Controls.Add(button);
				if (results[i] == DialogResult.Cancel || results.Length == 1) {
					CancelButton = button;
				}
				if (i == Math.Max(0, Math.Min(results.Length - 1, message.DefaultButtonIndex))) {
					AcceptButton = button;
					ActiveControl = button;
				}
			}
			ClientSize = new Size(width, top + 23 + Space);
			return message.Owner == null ? ShowDialog() : ShowDialog(message.Owner);
		}
	}

	public static class XtraMessageBox {
		public static DialogResult Show(string text, string caption) =>
			Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) {
			// The names of the buttons values list their results: YesNoCancel is Yes, No, Cancel.
			DialogResult[] results = Regex.Matches(buttons.ToString(), "OK|[A-Z][a-z]+").Cast<Match>()
				.Select(match => (DialogResult)Enum.Parse(typeof(DialogResult), match.Value)).ToArray();
			int defaultIndex = defaultButton == MessageBoxDefaultButton.Button3 ? 2 : defaultButton == MessageBoxDefaultButton.Button2 ? 1 : 0;
			using (XtraMessageBoxForm form = new XtraMessageBoxForm()) {
				return form.ShowMessageBoxDialog(new XtraMessageBoxArgs(UserLookAndFeel.Default, null, text, caption, results, IconOf(icon), defaultIndex));
			}
		}

		private static Icon IconOf(MessageBoxIcon icon) {
			// Each of these values has more than one name, as Error and Hand.
			switch (icon) {
				case MessageBoxIcon.Question: return SystemIcons.Question;
				case MessageBoxIcon.Error: return SystemIcons.Error;
				case MessageBoxIcon.Warning: return SystemIcons.Warning;
				case MessageBoxIcon.Information: return SystemIcons.Information;
				default: return null;
			}
		}
	}
}
