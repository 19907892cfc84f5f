// Stand-in for the DevExpress WinForms controls, built on System.Windows.Forms: forms, buttons and editors.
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

	public class GroupControl : GroupBox, ISupportInitialize {
		public void BeginInit() { }
		public void EndInit() { }
	}

	// A label; Default fits its size to the text, Vertical wraps the text in its width.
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
			if (UseMnemonic && Parent != null && IsMnemonic(charCode, Text)) {
				Parent.SelectNextControl(this, true, false, true, false);
				return true;
			}
			return base.ProcessMnemonic(charCode);
		}

		private void FitHeight() {
			if (m_AutoSizeMode == LabelAutoSizeMode.Vertical) {
				TextFormatFlags flags = TextFormatFlags.WordBreak | (UseMnemonic ? 0 : TextFormatFlags.NoPrefix);
				Height = TextRenderer.MeasureText(Text.Length == 0 ? " " : Text, Font, new Size(Math.Max(1, Width), int.MaxValue), flags).Height;
			}
		}
	}

	public class CheckEdit : CheckBox {
		public CheckEdit() => Properties.Changed += delegate { Text = Properties.Caption; };
		public RepositoryItemCheckEdit Properties { get; } = new RepositoryItemCheckEdit();
	}

	// A text box; EditValueChanged fires on every change of the text.
	public class TextEdit : Control {
		public TextEdit() : this(new RepositoryItemTextEdit()) { }

		internal TextEdit(RepositoryItemTextEdit properties) {
			// The box inside takes the focus and the tab stop.
			SetStyle(ControlStyles.Selectable, false);
			Properties = properties;
			Box = new EditBox(this) { AutoSize = false, Dock = DockStyle.Fill };
			Box.TextChanged += delegate { OnEditValueChanged(EventArgs.Empty); };
			Controls.Add(Box);
			properties.Changed += delegate { ApplyProperties(); };
			ApplyProperties();
		}

		public event EventHandler EditValueChanged;
		public RepositoryItemTextEdit Properties { get; }
		public override string Text { get => Box.Text; set => Box.Text = value; }
		// Setting it replaces the selection, or inserts at the caret.
		public string SelectedText { get => Box.SelectedText; set => Box.SelectedText = value; }
		public int SelectionStart { get => Box.SelectionStart; set => Box.SelectionStart = value; }
		public int SelectionLength { get => Box.SelectionLength; set => Box.SelectionLength = value; }
		internal TextBox Box { get; }
		protected override Size DefaultSize => new Size(100, 20);

		protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Box.Focus(); }

		protected virtual void OnEditValueChanged(EventArgs e) => EditValueChanged?.Invoke(this, e);

		protected virtual void ApplyProperties() {
			Box.PasswordChar = Properties.PasswordChar;
			Box.ReadOnly = Properties.ReadOnly;
			Color foreColor = Properties.Appearance.ForeColor;
			Box.ForeColor = foreColor.IsEmpty ? SystemColors.WindowText : foreColor;
		}

		// Lets a derived editor take a key before the box does; true when taken.
		internal virtual bool ProcessEditorKey(Keys keyData) => false;

		private sealed class EditBox : TextBox {
			private readonly TextEdit m_Owner;
			public EditBox(TextEdit owner) => m_Owner = owner;
			protected override bool ProcessCmdKey(ref Message msg, Keys keyData) => m_Owner.ProcessEditorKey(keyData) || base.ProcessCmdKey(ref msg, keyData);
		}
	}

	// A text box with a drop-down list of Properties.Items, opened by F4, Alt+Down or a click. Its value is
	// the picked item, or the text set or typed: a text that matches no item is kept, with SelectedIndex -1.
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
		// Index of the value in Properties.Items; -1 clears the value.
		public int SelectedIndex { get => Properties.Items.IndexOf(m_EditValue); set => SetEditValue(value < 0 ? null : Properties.Items[value]); }

		public object SelectedItem {
			get => SelectedIndex < 0 ? null : Properties.Items[SelectedIndex];
			set => SetEditValue(value);
		}

		protected override void OnEditValueChanged(EventArgs e) {
			if (!m_Showing) {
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

	// The drop-down list of a combo box or a tree list cell, laid on the form by the owner's area. It never
	// takes the focus: the owner passes the keys on. A click or Enter picks an item.
	internal sealed class PopupList : ListBox {
		private readonly Control m_Owner;
		private readonly List<object> m_Items;
		private readonly Action<object> m_Picked;
		private Form m_Form;

		private PopupList(Control owner, List<object> items, Action<object> picked) {
			m_Owner = owner;
			m_Items = items;
			m_Picked = picked;
			SetStyle(ControlStyles.Selectable, false);
			IntegralHeight = false;
			BackColor = SystemColors.Window;
			BorderStyle = BorderStyle.FixedSingle;
		}

		// Opens the list by area (in owner coordinates) to pick from items; null when there is none.
		internal static PopupList Open(Control owner, Rectangle area, List<object> items, object value, int rows, Action<object> picked) {
			PopupList list = new PopupList(owner, items, picked) { m_Form = owner.FindForm() };
			if (list.m_Form == null || items.Count == 0) {
				return null;
			}
			items.ForEach(item => list.Items.Add(RepositoryItemComboBox.Text(item)));
			// Below the area when it fits, otherwise on the side with more room.
			Rectangle at = list.m_Form.RectangleToClient(owner.RectangleToScreen(area));
			int height = Math.Min(items.Count, Math.Max(1, rows)) * list.ItemHeight + 4;
			int below = list.m_Form.ClientSize.Height - at.Bottom;
			height = Math.Min(height, Math.Max(below, at.Top));
			list.Bounds = new Rectangle(at.Left, height <= below ? at.Bottom : at.Top - height, at.Width, height);
			list.m_Form.Controls.Add(list);
			list.BringToFront();
			// A value that is not an item, as a text set, selects the item with its text.
			list.SelectedIndex = items.Contains(value) ? items.IndexOf(value) : list.Items.IndexOf(RepositoryItemComboBox.Text(value));
			owner.Leave += list.OnLeave;
			list.m_Form.Deactivate += list.OnLeave;
			return list;
		}

		internal static bool IsOpen(PopupList list) => list?.m_Form != null;

		// A key the owner got; true when the list used it.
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
			if (m_Form != null) {
				m_Owner.Leave -= OnLeave;
				m_Form.Deactivate -= OnLeave;
				m_Form.Controls.Remove(this);
				// Disposed later, as this may run in one of the list's own events.
				m_Form.BeginInvoke(new MethodInvoker(Dispose));
				m_Form = null;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left && IndexFromPoint(e.Location) >= 0) {
				Pick(IndexFromPoint(e.Location));
			}
		}

		private bool MoveTo(int index) {
			SelectedIndex = Math.Max(0, Math.Min(Items.Count - 1, index));
			return true;
		}

		private void Pick(int index) {
			Close();
			if (index >= 0) {
				m_Picked(m_Items[index]);
			}
		}

		private void OnLeave(object sender, EventArgs e) => Close();
	}
}
