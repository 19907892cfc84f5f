// Stand-in for the DevExpress WinForms controls, built on System.Windows.Forms: editor settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Controls {
	public enum ButtonPredefines { Combo }

	public enum TextEditStyles { Standard, DisableTextEditor }

	// A button of an editor; a combo box always shows its drop-down button.
	public class EditorButton {
		public EditorButton(ButtonPredefines kind) { }
	}

	// The items of a combo box: any objects, shown as ToString().
	public class ComboBoxItemCollection : Collection<object> {
		public void AddRange(IEnumerable items) {
			foreach (object item in items) {
				Add(item);
			}
		}
	}
}

namespace DevExpress.XtraEditors.Repository {
	// Settings of an editor; the editor showing them follows every change.
	public class RepositoryItem : ISupportInitialize {
		private bool m_ReadOnly;

		public RepositoryItem() => Appearance.Changed += delegate { OnChanged(); };

		internal event EventHandler Changed;
		public string Name { get; set; }
		public bool AutoHeight { get; set; } = true;
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public bool ReadOnly { get => m_ReadOnly; set { m_ReadOnly = value; OnChanged(); } }
		public void BeginInit() { }
		public void EndInit() { }
		protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
	}

	public class RepositoryItemTextEdit : RepositoryItem {
		private char m_PasswordChar;
		public char PasswordChar { get => m_PasswordChar; set { m_PasswordChar = value; OnChanged(); } }
	}

	public class RepositoryItemCheckEdit : RepositoryItem {
		private string m_Caption = string.Empty;
		public string Caption { get => m_Caption; set { m_Caption = value ?? string.Empty; OnChanged(); } }
	}

	public class RepositoryItemComboBox : RepositoryItemTextEdit {
		private TextEditStyles m_TextEditStyle;

		public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
		public List<EditorButton> Buttons { get; } = new List<EditorButton>();
		public bool Sorted { get; set; }
		public int DropDownRows { get; set; } = 7;
		public TextEditStyles TextEditStyle { get => m_TextEditStyle; set { m_TextEditStyle = value; OnChanged(); } }

		// The items in the order the drop-down list shows them.
		internal List<object> ListItems() => Sorted ? Items.OrderBy(Text, StringComparer.CurrentCulture).ToList() : Items.ToList();

		internal static string Text(object item) => item?.ToString() ?? string.Empty;
	}
}
