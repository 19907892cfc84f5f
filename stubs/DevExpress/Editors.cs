// Stand-in for the DevExpress WinForms controls, built on System.Windows.Forms: forms, buttons, labels,
// group boxes and the text, check and combo box editors.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors {
	public enum LabelAutoSizeMode { Default, Vertical }

	public class XtraForm : Form { }

	public class SimpleButton : Button { }

	/// <summary>A group box with its Text as the caption.</summary>
	public class GroupControl : GroupBox, ISupportInitialize {
		public void BeginInit() { }
		public void EndInit() { }
	}

	/// <summary>A label; Default fits its size to the text, Vertical wraps the text in its width.</summary>
	public class LabelControl : Label {
		private LabelAutoSizeMode m_AutoSizeMode;

		public LabelControl() => AutoSize = true;

		public LabelAutoSizeMode AutoSizeMode {
			get => m_AutoSizeMode;
			set { m_AutoSizeMode = value; AutoSize = value == LabelAutoSizeMode.Default; FitHeight(); }
		}

		protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
		protected override void OnResize(EventArgs e) { base.OnResize(e); FitHeight(); }

		// Selects the next control in tab order, also inside editors whose text box is a child.
		protected override bool ProcessMnemonic(char charCode) {
			if (!UseMnemonic || !CanSelectParent() || !IsMnemonic(charCode, Text)) {
				return base.ProcessMnemonic(charCode);
			}
			Parent.SelectNextControl(this, true, false, true, false);
			return true;
		}

		private bool CanSelectParent() => Parent != null && Parent.Enabled && Parent.Visible;

		private void FitHeight() {
			if (m_AutoSizeMode == LabelAutoSizeMode.Vertical) {
				TextFormatFlags flags = TextFormatFlags.WordBreak | (UseMnemonic ? 0 : TextFormatFlags.NoPrefix);
				Height = TextRenderer.MeasureText(Text.Length == 0 ? " " : Text, Font, new Size(Math.Max(1, Width), int.MaxValue), flags).Height;
			}
		}
	}

	public class CheckEdit : CheckBox {
		public CheckEdit() => Properties.Changed += delegate { Text = Properties.Caption; };
		/// <summary>Caption is the text beside the box.</summary>
		public RepositoryItemCheckEdit Properties { get; } = new RepositoryItemCheckEdit();
	}

	/// <summary>A text box; EditValueChanged fires on every change of the text.</summary>
	public class TextEdit : Control {
		private readonly EditBox m_Box;

		public TextEdit() : this(new RepositoryItemTextEdit()) { }

		internal TextEdit(RepositoryItemTextEdit properties) {
			// The box inside takes the focus and the tab stop.
			SetStyle(ControlStyles.Selectable, false);
			Properties = properties;
			m_Box = new EditBox(this) { AutoSize = false, Dock = DockStyle.Fill };
			m_Box.TextChanged += delegate { OnEditValueChanged(EventArgs.Empty); };
			Controls.Add(m_Box);
			properties.Changed += delegate { ApplyProperties(); };
			ApplyProperties();
		}

		public event EventHandler EditValueChanged;
		public RepositoryItemTextEdit Properties { get; }
		public override string Text { get => m_Box.Text; set => m_Box.Text = value; }
		/// <summary>Setting it replaces the selection, or inserts at the caret.</summary>
		public string SelectedText { get => m_Box.SelectedText; set => m_Box.SelectedText = value; }
		public int SelectionStart { get => m_Box.SelectionStart; set => m_Box.SelectionStart = value; }
		public int SelectionLength { get => m_Box.SelectionLength; set => m_Box.SelectionLength = value; }
		internal TextBox Box => m_Box;
		protected override Size DefaultSize => new Size(100, 20);

		protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); m_Box.Focus(); }

		protected virtual void OnEditValueChanged(EventArgs e) => EditValueChanged?.Invoke(this, e);

		protected virtual void ApplyProperties() {
			m_Box.PasswordChar = Properties.PasswordChar;
			m_Box.ReadOnly = Properties.ReadOnly;
			Color foreColor = Properties.Appearance.ForeColor;
			m_Box.ForeColor = foreColor.IsEmpty ? SystemColors.WindowText : foreColor;
		}

		/// <summary>Lets a derived editor take a key before the box does; true when taken.</summary>
		internal virtual bool ProcessEditorKey(Keys keyData) => false;

		private sealed class EditBox : TextBox {
			private readonly TextEdit m_Owner;
			public EditBox(TextEdit owner) => m_Owner = owner;
			protected override bool ProcessCmdKey(ref Message msg, Keys keyData) => m_Owner.ProcessEditorKey(keyData) || base.ProcessCmdKey(ref msg, keyData);
		}
	}

	/// <summary>
	/// A text box with a drop-down list of Properties.Items, opened by F4, Alt+Down or a click. Its value is
	/// the picked item, or the text set or typed: a text that matches no item is kept, with SelectedIndex -1.
	/// </summary>
	public class ComboBoxEdit : TextEdit {
		private object m_EditValue;
		private bool m_Showing;
		private PopupList m_Popup;

		public ComboBoxEdit() : base(new RepositoryItemComboBox()) {
			DropButton button = new DropButton { Dock = DockStyle.Right, Width = 18 };
			button.MouseDown += OnDropMouseDown;
			Controls.Add(button);
			Box.MouseDown += OnDropMouseDown;
		}

		public event EventHandler SelectedIndexChanged;
		public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;
		public override string Text { get => base.Text; set => SetEditValue(value); }
		/// <summary>Index of the value in Properties.Items; -1 clears the value.</summary>
		public int SelectedIndex { get => Properties.Items.IndexOf(m_EditValue); set => SetEditValue(value < 0 ? null : Properties.Items[value]); }

		public object SelectedItem {
			get => SelectedIndex < 0 ? null : Properties.Items[SelectedIndex];
			set => SetEditValue(value);
		}

		protected override void OnEditValueChanged(EventArgs e) {
			if (!m_Showing) {
				// Typed text becomes the value.
				int before = SelectedIndex;
				m_EditValue = Box.Text;
				RaiseIfIndexChanged(before);
			}
			base.OnEditValueChanged(e);
		}

		protected override void ApplyProperties() {
			base.ApplyProperties();
			if (Properties.TextEditStyle == TextEditStyles.DisableTextEditor) {
				Box.ReadOnly = true;
				Box.BackColor = SystemColors.Window;
				Box.Cursor = Cursors.Default;
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				m_Popup?.Close();
			}
			base.Dispose(disposing);
		}

		internal override bool ProcessEditorKey(Keys keyData) {
			if (PopupList.IsOpen(m_Popup)) {
				return m_Popup.ProcessKey(keyData);
			}
			if (keyData == Keys.F4 || keyData == (Keys.Alt | Keys.Down)) {
				OpenPopup();
				return true;
			}
			return false;
		}

		private void SetEditValue(object value) {
			int before = SelectedIndex;
			m_EditValue = value;
			m_Showing = true;
			try {
				base.Text = RepositoryItemComboBox.Text(value);
			} finally {
				m_Showing = false;
			}
			RaiseIfIndexChanged(before);
		}

		private void RaiseIfIndexChanged(int before) {
			if (before != SelectedIndex) {
				SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private void OnDropMouseDown(object sender, MouseEventArgs e) {
			// A click in the box only opens the list when typing is off.
			if (e.Button != MouseButtons.Left || (sender == Box && Properties.TextEditStyle != TextEditStyles.DisableTextEditor)) {
				return;
			}
			if (PopupList.IsOpen(m_Popup)) {
				m_Popup.Close();
			} else {
				OpenPopup();
			}
		}

		private void OpenPopup() {
			if (!Properties.ReadOnly && Enabled) {
				Box.Focus();
				m_Popup = PopupList.Open(this, ClientRectangle, Properties.ListItems(), m_EditValue, Properties.DropDownRows, SetEditValue);
			}
		}

		private sealed class DropButton : Control {
			public DropButton() {
				SetStyle(ControlStyles.Selectable, false);
				SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
			}

			protected override void OnPaint(PaintEventArgs e) =>
				ControlPaint.DrawComboButton(e.Graphics, ClientRectangle, Enabled ? ButtonState.Normal : ButtonState.Inactive);

			protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }
		}
	}

	/// <summary>
	/// The drop-down list of a combo box or a tree list cell: a list box laid on the form by the owner's
	/// area. The owner keeps the focus and passes the keys on; a click or Enter picks an item.
	/// </summary>
	internal sealed class PopupList : ListBox {
		private readonly Control m_Owner;
		private readonly Form m_Form;
		private readonly List<object> m_Items;
		private readonly Action<object> m_Picked;
		private bool m_Closed;

		private PopupList(Control owner, Form form, List<object> items, Action<object> picked) {
			m_Owner = owner;
			m_Form = form;
			m_Items = items;
			m_Picked = picked;
			IntegralHeight = false;
			TabStop = false;
			BackColor = SystemColors.Window;
			BorderStyle = BorderStyle.FixedSingle;
		}

		/// <summary>Opens the list below area (in owner coordinates); null when there is nothing to list.</summary>
		internal static PopupList Open(Control owner, Rectangle area, List<object> items, object value, int rows, Action<object> picked) {
			Form form = owner.FindForm();
			if (form == null || items.Count == 0) {
				return null;
			}
			PopupList list = new PopupList(owner, form, items, picked);
			items.ForEach(item => list.Items.Add(RepositoryItemComboBox.Text(item)));
			// Below the area when it fits, otherwise on the side with more room.
			Rectangle at = form.RectangleToClient(owner.RectangleToScreen(area));
			int height = Math.Min(items.Count, Math.Max(1, rows)) * list.ItemHeight + 4;
			int below = form.ClientSize.Height - at.Bottom;
			if (height <= below || below >= at.Top) {
				list.Bounds = new Rectangle(at.Left, at.Bottom, at.Width, Math.Min(height, below));
			} else {
				height = Math.Min(height, at.Top);
				list.Bounds = new Rectangle(at.Left, at.Top - height, at.Width, height);
			}
			form.Controls.Add(list);
			list.BringToFront();
			// A value that is not an item, such as a text set, selects the item with that text.
			list.SelectedIndex = items.Contains(value) ? items.IndexOf(value) : list.Items.IndexOf(RepositoryItemComboBox.Text(value));
			owner.Leave += list.OnFocusMoved;
			list.LostFocus += list.OnFocusMoved;
			form.Deactivate += list.OnFormDeactivate;
			return list;
		}

		internal static bool IsOpen(PopupList list) => list != null && !list.m_Closed;

		/// <summary>A key the owner got while the list is open; true when the list used it.</summary>
		internal bool ProcessKey(Keys keyData) {
			int page = Math.Max(1, ClientSize.Height / ItemHeight);
			switch (keyData) {
				case Keys.Up: return MoveTo(SelectedIndex - 1);
				case Keys.Down: return MoveTo(SelectedIndex + 1);
				case Keys.PageUp: return MoveTo(SelectedIndex - page);
				case Keys.PageDown: return MoveTo(SelectedIndex + page);
				case Keys.Enter: Pick(SelectedIndex); return true;
				case Keys.Escape: case Keys.F4: case Keys.Alt | Keys.Up: case Keys.Alt | Keys.Down: Close(); return true;
				case Keys.Tab: case Keys.Shift | Keys.Tab: Close(); return false;
				default: return false;
			}
		}

		internal void Close() {
			if (!m_Closed) {
				m_Closed = true;
				m_Owner.Leave -= OnFocusMoved;
				m_Form.Deactivate -= OnFormDeactivate;
				m_Form.Controls.Remove(this);
				// Disposed later, as this may run in one of the list's own events.
				m_Form.BeginInvoke(new MethodInvoker(Dispose));
			}
		}

		protected override bool IsInputKey(Keys keyData) => keyData == Keys.Enter || keyData == Keys.Escape || base.IsInputKey(keyData);

		protected override void OnKeyDown(KeyEventArgs e) {
			if (e.KeyData == Keys.Enter) {
				Pick(SelectedIndex);
			} else if (e.KeyData == Keys.Escape) {
				Close();
				m_Owner.Focus();
			} else {
				base.OnKeyDown(e);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			int index = IndexFromPoint(e.Location);
			if (e.Button == MouseButtons.Left && index >= 0) {
				Pick(index);
			}
		}

		private bool MoveTo(int index) {
			SelectedIndex = Math.Max(0, Math.Min(Items.Count - 1, index));
			return true;
		}

		private void Pick(int index) {
			Close();
			m_Owner.Focus();
			if (index >= 0) {
				m_Picked(m_Items[index]);
			}
		}

		private void OnFocusMoved(object sender, EventArgs e) {
			// Checked once the focus has landed: moving between the owner and the list keeps it open.
			m_Form.BeginInvoke(new MethodInvoker(delegate {
				if (!m_Closed && !Focused && !m_Owner.ContainsFocus) {
					Close();
				}
			}));
		}

		private void OnFormDeactivate(object sender, EventArgs e) => Close();
	}
}
