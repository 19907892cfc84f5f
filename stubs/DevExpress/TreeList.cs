// Stand-in for the DevExpress WinForms controls, built on System.Windows.Forms: an unbound tree list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Data {
	public enum UnboundColumnType { Bound, String }
}

namespace DevExpress.XtraTreeList.Columns {
	public class TreeListOptionsColumn {
		public bool AllowEdit { get; set; } = true;
		public bool AllowFocus { get; set; } = true;
		public bool AllowMove { get; set; } = true;
		public bool AllowMoveToCustomizationForm { get; set; } = true;
		public bool ReadOnly { get; set; }
	}

	// A column; the visible ones show in VisibleIndex order and share the width in proportion to Width.
	public class TreeListColumn {
		public string Name { get; set; }
		public string FieldName { get; set; }
		public string Caption { get; set; }
		public bool Visible { get; set; }
		public int VisibleIndex { get; set; } = -1;
		public int Width { get; set; } = 75;
		public int MinWidth { get; set; } = 20;
		// A RepositoryItemComboBox lets the user pick the cell value from its items.
		public RepositoryItem ColumnEdit { get; set; }
		public UnboundColumnType UnboundType { get; set; }
		public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
	}
}

namespace DevExpress.XtraTreeList.Nodes {
	public class TreeListNodes : IEnumerable<TreeListNode> {
		private readonly List<TreeListNode> m_Nodes = new List<TreeListNode>();
		private readonly TreeList m_Owner;

		internal TreeListNodes(TreeList owner) => m_Owner = owner;

		public int Count => m_Nodes.Count;

		public void Clear() {
			m_Nodes.Clear();
			m_Owner.OnNodesChanged();
		}

		public IEnumerator<TreeListNode> GetEnumerator() => m_Nodes.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		internal void Add(TreeListNode node) => m_Nodes.Add(node);
	}

	public class TreeListNode {
		private readonly TreeList m_Owner;
		private object[] m_Values;
		private bool m_HasChildren;

		internal TreeListNode(TreeList owner, TreeListNode parentNode, int id, object[] values, object tag) {
			m_Owner = owner;
			ParentNode = parentNode;
			Id = id;
			m_Values = values;
			Tag = tag;
			Nodes = new TreeListNodes(owner);
		}

		public int Id { get; }
		public object Tag { get; set; }
		public TreeListNodes Nodes { get; }
		// True shows the expand button before any child is added.
		public bool HasChildren { get => m_HasChildren || Nodes.Count > 0; set { m_HasChildren = value; m_Owner.Invalidate(); } }
		// Setting it true first raises the tree's BeforeExpand, which may fill Nodes.
		public bool Expanded { get => ExpandedState; set => m_Owner.SetExpanded(this, value); }
		internal TreeListNode ParentNode { get; }
		internal bool ExpandedState { get; set; }
		internal int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

		public object GetValue(TreeListColumn column) {
			int index = m_Owner.Columns.IndexOf(column);
			return 0 <= index && index < m_Values.Length ? m_Values[index] : null;
		}

		public void SetValue(TreeListColumn column, object value) {
			int index = m_Owner.Columns.IndexOf(column);
			if (index >= m_Values.Length) {
				Array.Resize(ref m_Values, index + 1);
			}
			m_Values[index] = value;
			m_Owner.Invalidate();
		}
	}
}

namespace DevExpress.XtraTreeList {
	public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);

	public class BeforeExpandEventArgs : EventArgs {
		public BeforeExpandEventArgs(TreeListNode node) => Node = node;
		public TreeListNode Node { get; }
	}

	public class TreeListOptionsView {
		public bool ShowFocusedFrame { get; set; } = true;
		// The stand-in draws no indicator column.
		public bool ShowIndicator { get; set; } = true;
		// False gives top-level nodes no expand button.
		public bool ShowRoot { get; set; } = true;
	}

	public class TreeListOptionsBehavior {
		// The stand-in has no incremental search.
		public bool AllowIncrementalSearch { get; set; }
	}

	public class TreeListOptionsMenu {
		// The stand-in has no column menu.
		public bool EnableColumnMenu { get; set; } = true;
	}

	// An unbound tree list: the column captions, then a row per shown node, indented with an expand button.
	// A click on a combo box cell, or F2, F4 or Alt+Down, opens its list. Arrows, Page Up/Down, Home and End
	// move; Left/Right, + and - or a click on the button collapse and expand.
	public class TreeList : Control, ISupportInitialize {
		private const int Indent = 16;
		private const TextFormatFlags CellFormat = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
		private readonly VScrollBar m_ScrollBar = new VScrollBar { Visible = false };
		private Rectangle m_Area;
		private TreeListColumn[] m_Columns;
		private int[] m_Lefts, m_Widths;
		private int m_TopRow, m_NextId;
		private TreeListNode m_FocusedNode;
		private PopupList m_Popup;

		public TreeList() {
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
			Nodes = new TreeListNodes(this);
			m_ScrollBar.ValueChanged += delegate { m_TopRow = m_ScrollBar.Value; Invalidate(); };
			Controls.Add(m_ScrollBar);
		}

		public event BeforeExpandEventHandler BeforeExpand;
		// The columns; a node's values are in the same order.
		public List<TreeListColumn> Columns { get; } = new List<TreeListColumn>();
		public TreeListNodes Nodes { get; }
		public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
		public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
		public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
		public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
		// The parent id that appends a top-level node.
		public object RootValue => -1;

		// The row shown selected; the first top-level node gets it when none has it.
		public TreeListNode FocusedNode {
			get => m_FocusedNode;
			set { m_FocusedNode = value; ScrollIntoView(value); Invalidate(); }
		}

		private int RowHeight => Font.Height + 5;
		private int HeaderHeight => Font.Height + 7;
		private int PageRows => Math.Max(1, (ClientSize.Height - 2 - HeaderHeight) / RowHeight);

		// Appends a node under the node with id parentNodeId, or at the top level for -1.
		public TreeListNode AppendNode(object[] nodeData, int parentNodeId) => AppendNode(nodeData, parentNodeId, null);

		public TreeListNode AppendNode(object[] nodeData, int parentNodeId, object tag) =>
			AppendNode(nodeData, Flatten(Nodes, false).FirstOrDefault(node => node.Id == parentNodeId), tag);

		// Appends a node under parentNode, or at the top level for null; nodeData holds its values.
		public TreeListNode AppendNode(object[] nodeData, TreeListNode parentNode, object tag) {
			object[] values = new object[Math.Max(Columns.Count, nodeData?.Length ?? 0)];
			nodeData?.CopyTo(values, 0);
			TreeListNode node = new TreeListNode(this, parentNode, m_NextId++, values, tag);
			(parentNode?.Nodes ?? Nodes).Add(node);
			m_FocusedNode = m_FocusedNode ?? (parentNode == null ? node : null);
			OnNodesChanged();
			return node;
		}

		// The first node whose value in the column named fieldName equals cellValue, or null.
		public TreeListNode FindNodeByFieldValue(string fieldName, object cellValue) {
			TreeListColumn column = Columns.FirstOrDefault(c => c.FieldName == fieldName);
			return column == null ? null : Flatten(Nodes, false).FirstOrDefault(node => Equals(node.GetValue(column), cellValue));
		}

		// The list only redraws when idle anyway.
		public void BeginUnboundLoad() { }
		public void EndUnboundLoad() { }
		public void BeginInit() { }
		public void EndInit() { }

		internal void SetExpanded(TreeListNode node, bool expand) {
			if (node.ExpandedState != expand) {
				if (expand) {
					BeforeExpand?.Invoke(this, new BeforeExpandEventArgs(node));
				}
				node.ExpandedState = expand;
				// Collapsing a parent of the focused node moves the focus to it.
				for (TreeListNode parent = m_FocusedNode?.ParentNode; !expand && parent != null; parent = parent.ParentNode) {
					m_FocusedNode = parent == node ? node : m_FocusedNode;
				}
				OnNodesChanged();
			}
		}

		internal void OnNodesChanged() {
			m_FocusedNode = Flatten(Nodes, false).Contains(m_FocusedNode) ? m_FocusedNode : null;
			m_Popup?.Close();
			UpdateScrollBar();
			Invalidate();
		}

		protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateScrollBar(); }
		protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
		protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

		protected override void OnPaint(PaintEventArgs e) {
			Graphics g = e.Graphics;
			Arrange();
			Color text = Enabled ? SystemColors.WindowText : SystemColors.GrayText;
			g.FillRectangle(SystemBrushes.Control, m_Area.Left, m_Area.Top, m_Area.Width, HeaderHeight);
			g.DrawLine(SystemPens.ControlDark, m_Area.Left, m_Area.Top + HeaderHeight - 1, m_Area.Right, m_Area.Top + HeaderHeight - 1);
			for (int i = 0; i < m_Columns.Length; i++) {
				Rectangle cell = new Rectangle(m_Lefts[i], m_Area.Top, m_Widths[i], HeaderHeight - 1);
				g.DrawLine(SystemPens.ControlDark, cell.Right - 1, cell.Top + 2, cell.Right - 1, cell.Bottom - 2);
				TextRenderer.DrawText(g, m_Columns[i].Caption ?? m_Columns[i].FieldName, Font, Rectangle.Inflate(cell, -4, 0), text, CellFormat);
			}
			List<TreeListNode> rows = Rows();
			for (int index = m_TopRow; index < Math.Min(rows.Count, m_TopRow + PageRows + 1); index++) {
				TreeListNode node = rows[index];
				Rectangle row = new Rectangle(m_Area.Left, RowTop(index), m_Area.Width, RowHeight);
				bool focused = node == m_FocusedNode, active = focused && Focused;
				if (focused) {
					g.FillRectangle(active ? SystemBrushes.Highlight : SystemBrushes.ControlLight, row);
				}
				for (int i = 0; i < m_Columns.Length; i++) {
					int steps = i == 0 ? Steps(node) : 0;
					Rectangle cell = Rectangle.FromLTRB(m_Lefts[i] + 3 + steps * Indent, row.Top, m_Lefts[i] + m_Widths[i] - 3, row.Bottom);
					if (steps > 0 && node.HasChildren) {
						// A box with a plus, or a minus when expanded.
						Rectangle box = new Rectangle(cell.Left - Indent, row.Top + (row.Height - 9) / 2, 8, 8);
						g.FillRectangle(SystemBrushes.Window, box);
						g.DrawRectangle(SystemPens.ControlDark, box);
						g.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
						if (!node.Expanded) {
							g.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
						}
					}
					if (focused && ComboOf(m_Columns[i]) != null) {
						ControlPaint.DrawComboButton(g, new Rectangle(cell.Right - 14, cell.Top + 1, 17, cell.Height - 3), Enabled ? ButtonState.Normal : ButtonState.Inactive);
						cell.Width -= 17;
					}
					TextRenderer.DrawText(g, node.GetValue(m_Columns[i])?.ToString(), Font, cell, active ? SystemColors.HighlightText : text, CellFormat);
					g.DrawLine(SystemPens.Control, m_Lefts[i] + m_Widths[i] - 1, row.Top, m_Lefts[i] + m_Widths[i] - 1, row.Bottom - 1);
				}
				g.DrawLine(SystemPens.Control, row.Left, row.Bottom - 1, row.Right, row.Bottom - 1);
				if (active && OptionsView.ShowFocusedFrame) {
					ControlPaint.DrawFocusRectangle(g, row);
				}
			}
			ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			m_Popup?.Close();
			Focus();
			if (e.Button == MouseButtons.Left && HitTest(e.Location, out TreeListNode node, out TreeListColumn column, out bool onButton)) {
				FocusedNode = node;
				if (onButton) {
					node.Expanded = !node.Expanded;
				} else if (ComboOf(column) != null) {
					OpenEditor(node, column);
				}
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e) {
			base.OnMouseWheel(e);
			m_TopRow -= e.Delta / 40;
			UpdateScrollBar();
			Invalidate();
		}

		protected override bool IsInputKey(Keys keyData) =>
			new[] { Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.PageUp, Keys.PageDown, Keys.Home, Keys.End }.Contains(keyData) || base.IsInputKey(keyData);

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			if (PopupList.IsOpen(m_Popup)) {
				if (m_Popup.ProcessKey(keyData)) {
					return true;
				}
			} else if (m_FocusedNode != null && (keyData == Keys.F2 || keyData == Keys.F4 || keyData == (Keys.Alt | Keys.Down))) {
				Arrange();
				TreeListColumn column = m_Columns.FirstOrDefault(c => ComboOf(c) != null);
				if (column != null) {
					OpenEditor(m_FocusedNode, column);
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			List<TreeListNode> rows = Rows();
			int index = rows.IndexOf(m_FocusedNode);
			switch (e.KeyData) {
				case Keys.Up: MoveFocus(rows, index - 1); break;
				case Keys.Down: MoveFocus(rows, index + 1); break;
				case Keys.PageUp: MoveFocus(rows, index - PageRows); break;
				case Keys.PageDown: MoveFocus(rows, index + PageRows); break;
				case Keys.Home: MoveFocus(rows, 0); break;
				case Keys.End: MoveFocus(rows, rows.Count - 1); break;
				case Keys.Right: case Keys.Add: Expand(m_FocusedNode, true, e.KeyData == Keys.Right); break;
				case Keys.Left: case Keys.Subtract: Expand(m_FocusedNode, false, e.KeyData == Keys.Left); break;
			}
		}

		// The nodes top to bottom; with shownOnly, only those whose parents are expanded.
		private static IEnumerable<TreeListNode> Flatten(TreeListNodes nodes, bool shownOnly) =>
			nodes.SelectMany(node => new[] { node }.Concat(shownOnly && !node.Expanded ? new TreeListNode[0] : Flatten(node.Nodes, shownOnly)));

		private static RepositoryItemComboBox ComboOf(TreeListColumn column) {
			RepositoryItemComboBox combo = column?.ColumnEdit as RepositoryItemComboBox;
			return combo != null && column.OptionsColumn.AllowEdit && !column.OptionsColumn.ReadOnly && !combo.ReadOnly ? combo : null;
		}

		private List<TreeListNode> Rows() => Flatten(Nodes, true).ToList();

		// Indent steps before a node's text in the first column; the last one holds its expand button.
		private int Steps(TreeListNode node) => node.Level + (OptionsView.ShowRoot ? 1 : 0);

		private int RowTop(int index) => m_Area.Top + HeaderHeight + (index - m_TopRow) * RowHeight;

		// Lays out the area inside the border and the scroll bar, and the visible columns across it.
		private void Arrange() {
			m_Area = Rectangle.Inflate(ClientRectangle, -1, -1);
			m_Area.Width -= m_ScrollBar.Visible ? m_ScrollBar.Width : 0;
			m_Columns = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex).ToArray();
			m_Lefts = new int[m_Columns.Length];
			m_Widths = new int[m_Columns.Length];
			int total = m_Columns.Sum(c => Math.Max(1, c.Width));
			for (int i = 0, left = m_Area.Left; i < m_Columns.Length; left += m_Widths[i++]) {
				// As with auto width, the columns share the width by their Width; the last takes the rest.
				m_Lefts[i] = left;
				m_Widths[i] = i == m_Columns.Length - 1 ? m_Area.Right - left : Math.Max(m_Columns[i].MinWidth, m_Area.Width * Math.Max(1, m_Columns[i].Width) / total);
			}
		}

		private bool HitTest(Point point, out TreeListNode node, out TreeListColumn column, out bool onButton) {
			Arrange();
			List<TreeListNode> rows = Rows();
			int index = point.Y < RowTop(m_TopRow) ? -1 : m_TopRow + (point.Y - RowTop(m_TopRow)) / RowHeight;
			int i = m_Lefts.Count(left => left <= point.X) - 1;
			bool hit = m_Area.Contains(point) && index >= 0 && index < rows.Count && i >= 0;
			node = hit ? rows[index] : null;
			column = hit ? m_Columns[i] : null;
			int buttonLeft = hit ? m_Lefts[0] + (Steps(node) - 1) * Indent : 0;
			onButton = hit && i == 0 && Steps(node) > 0 && node.HasChildren && buttonLeft <= point.X && point.X < buttonLeft + Indent;
			return hit;
		}

		private void UpdateScrollBar() {
			int count = Rows().Count;
			m_TopRow = Math.Max(0, Math.Min(m_TopRow, count - PageRows));
			Rectangle inside = Rectangle.Inflate(ClientRectangle, -1, -1);
			m_ScrollBar.Bounds = new Rectangle(inside.Right - m_ScrollBar.Width, inside.Top, m_ScrollBar.Width, inside.Height);
			if (count > PageRows) {
				m_ScrollBar.Maximum = count - 1;
				m_ScrollBar.LargeChange = PageRows;
				m_ScrollBar.Value = m_TopRow;
			}
			m_ScrollBar.Visible = count > PageRows;
		}

		private void ScrollIntoView(TreeListNode node) {
			int index = Rows().IndexOf(node);
			if (index >= 0) {
				m_TopRow = Math.Min(index, Math.Max(m_TopRow, index - PageRows + 1));
				UpdateScrollBar();
			}
		}

		private void MoveFocus(List<TreeListNode> rows, int index) {
			if (rows.Count > 0) {
				FocusedNode = rows[Math.Max(0, Math.Min(rows.Count - 1, index))];
			}
		}

		// Expands or collapses node; if it already is, step moves the focus to its first child or its parent.
		private void Expand(TreeListNode node, bool expand, bool step) {
			if (node?.Expanded == !expand && (node.HasChildren || !expand)) {
				node.Expanded = expand;
			} else if (node != null && step) {
				FocusedNode = (expand ? node.Nodes.FirstOrDefault() : node.ParentNode) ?? node;
			}
		}

		private void OpenEditor(TreeListNode node, TreeListColumn column) {
			ScrollIntoView(node);
			Arrange();
			int i = Array.IndexOf(m_Columns, column);
			RepositoryItemComboBox combo = ComboOf(column);
			m_Popup = PopupList.Open(this, new Rectangle(m_Lefts[i], RowTop(Rows().IndexOf(node)), m_Widths[i], RowHeight), combo.ListItems(), node.GetValue(column),
				combo.DropDownRows, value => node.SetValue(column, value));
		}
	}
}
