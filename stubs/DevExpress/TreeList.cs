// Stand-in for the DevExpress WinForms controls, built on System.Windows.Forms: an unbound tree list,
// drawn row by row, whose combo box cells are edited through a drop-down list.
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

	/// <summary>A column; the visible ones show in VisibleIndex order and share the width in proportion to Width.</summary>
	public class TreeListColumn {
		public string Name { get; set; }
		public string FieldName { get; set; }
		public string Caption { get; set; }
		public bool Visible { get; set; }
		public int VisibleIndex { get; set; } = -1;
		public int Width { get; set; } = 75;
		public int MinWidth { get; set; } = 20;
		/// <summary>A RepositoryItemComboBox lets the user pick the cell value from its items.</summary>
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
		public TreeListNode this[int index] => m_Nodes[index];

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
		/// <summary>True shows the expand button before any child is added.</summary>
		public bool HasChildren { get => m_HasChildren || Nodes.Count > 0; set { m_HasChildren = value; m_Owner.Invalidate(); } }
		/// <summary>Setting it true first raises the tree's BeforeExpand, which may fill Nodes.</summary>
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
		public bool CanExpand { get; set; } = true;
	}

	public class TreeListOptionsView {
		public bool ShowFocusedFrame { get; set; } = true;
		/// <summary>The stand-in draws no indicator column.</summary>
		public bool ShowIndicator { get; set; } = true;
		/// <summary>False gives top-level nodes no expand button.</summary>
		public bool ShowRoot { get; set; } = true;
	}

	public class TreeListOptionsBehavior {
		/// <summary>The stand-in has no incremental search.</summary>
		public bool AllowIncrementalSearch { get; set; }
	}

	public class TreeListOptionsMenu {
		/// <summary>The stand-in has no column menu.</summary>
		public bool EnableColumnMenu { get; set; } = true;
	}

	/// <summary>
	/// An unbound tree list: the column captions, then a row per shown node, indented with an expand button.
	/// A click on a combo box cell, or F2, F4 or Alt+Down, opens its list. Arrows, Page Up/Down, Home and End
	/// move; Left/Right, + and -, a click on the button or a double-click collapse and expand.
	/// </summary>
	public class TreeList : Control, ISupportInitialize {
		private const int Indent = 16;
		private const TextFormatFlags CellFormat = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
		private readonly VScrollBar m_ScrollBar = new VScrollBar { Visible = false, TabStop = false };
		private readonly List<TreeListNode> m_Rows = new List<TreeListNode>();
		private bool m_RowsValid;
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
		/// <summary>The columns; a node's values are in the same order.</summary>
		public List<TreeListColumn> Columns { get; } = new List<TreeListColumn>();
		public TreeListNodes Nodes { get; }
		public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
		public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
		public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
		public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
		/// <summary>The parent id that appends a top-level node.</summary>
		public object RootValue => -1;

		/// <summary>The row shown selected; the first top-level node gets it when none has it.</summary>
		public TreeListNode FocusedNode {
			get => m_FocusedNode;
			set { m_FocusedNode = value; ScrollIntoView(value); Invalidate(); }
		}

		private int RowHeight => Font.Height + 5;
		private int HeaderHeight => Font.Height + 7;
		private int VisibleRowCount => Math.Max(1, (ClientSize.Height - 2 - HeaderHeight) / RowHeight);

		/// <summary>Appends a node under the node with id parentNodeId, or at the top level for -1.</summary>
		public TreeListNode AppendNode(object[] nodeData, int parentNodeId) => AppendNode(nodeData, parentNodeId, null);

		public TreeListNode AppendNode(object[] nodeData, int parentNodeId, object tag) =>
			AppendNode(nodeData, parentNodeId < 0 ? null : FindNode(Nodes, node => node.Id == parentNodeId), tag);

		/// <summary>Appends a node under parentNode, or at the top level for null; nodeData holds its values.</summary>
		public TreeListNode AppendNode(object[] nodeData, TreeListNode parentNode, object tag) {
			object[] values = new object[Math.Max(Columns.Count, nodeData?.Length ?? 0)];
			nodeData?.CopyTo(values, 0);
			TreeListNode node = new TreeListNode(this, parentNode, m_NextId++, values, tag);
			(parentNode?.Nodes ?? Nodes).Add(node);
			if (m_FocusedNode == null && parentNode == null) {
				m_FocusedNode = node;
			}
			OnNodesChanged();
			return node;
		}

		/// <summary>The first node whose value in the column named fieldName equals cellValue, or null.</summary>
		public TreeListNode FindNodeByFieldValue(string fieldName, object cellValue) {
			TreeListColumn column = Columns.FirstOrDefault(c => c.FieldName == fieldName);
			return column == null ? null : FindNode(Nodes, node => Equals(node.GetValue(column), cellValue));
		}

		/// <summary>The list redraws once it is idle anyway.</summary>
		public void BeginUnboundLoad() { }
		public void EndUnboundLoad() { }

		public void BeginInit() { }
		public void EndInit() { }

		internal void SetExpanded(TreeListNode node, bool expand) {
			if (node.ExpandedState == expand) {
				return;
			}
			BeforeExpandEventArgs e = new BeforeExpandEventArgs(node);
			if (expand) {
				BeforeExpand?.Invoke(this, e);
			}
			if (e.CanExpand) {
				node.ExpandedState = expand;
				for (TreeListNode parent = m_FocusedNode?.ParentNode; !expand && parent != null; parent = parent.ParentNode) {
					if (parent == node) {
						m_FocusedNode = node;
					}
				}
				OnNodesChanged();
			}
		}

		internal void OnNodesChanged() {
			if (m_FocusedNode != null && FindNode(Nodes, node => node == m_FocusedNode) == null) {
				m_FocusedNode = null;
			}
			m_RowsValid = false;
			m_Popup?.Close();
			UpdateScrollBar();
			Invalidate();
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				m_Popup?.Close();
			}
			base.Dispose(disposing);
		}

		protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateScrollBar(); }
		protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
		protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

		protected override void OnPaint(PaintEventArgs e) {
			Graphics g = e.Graphics;
			Rectangle area = GetLayout(out TreeListColumn[] columns, out int[] lefts, out int[] widths);
			Color text = Enabled ? SystemColors.WindowText : SystemColors.GrayText;
			g.FillRectangle(SystemBrushes.Control, area.Left, area.Top, area.Width, HeaderHeight);
			for (int i = 0; i < columns.Length; i++) {
				Rectangle cell = new Rectangle(lefts[i], area.Top, widths[i], HeaderHeight - 1);
				g.DrawLine(SystemPens.ControlDark, cell.Right - 1, cell.Top + 2, cell.Right - 1, cell.Bottom - 2);
				TextRenderer.DrawText(g, columns[i].Caption ?? columns[i].FieldName, Font, Rectangle.Inflate(cell, -4, 0), text, CellFormat);
			}
			g.DrawLine(SystemPens.ControlDark, area.Left, area.Top + HeaderHeight - 1, area.Right, area.Top + HeaderHeight - 1);
			g.SetClip(Rectangle.FromLTRB(area.Left, area.Top + HeaderHeight, area.Right, area.Bottom));
			List<TreeListNode> rows = Rows();
			for (int index = m_TopRow; index < rows.Count && index - m_TopRow < VisibleRowCount + 1; index++) {
				TreeListNode node = rows[index];
				Rectangle row = new Rectangle(area.Left, area.Top + HeaderHeight + (index - m_TopRow) * RowHeight, area.Width, RowHeight);
				bool active = node == m_FocusedNode && Focused;
				if (node == m_FocusedNode) {
					g.FillRectangle(active ? SystemBrushes.Highlight : SystemBrushes.ControlLight, row);
				}
				for (int i = 0; i < columns.Length; i++) {
					Rectangle cell = Rectangle.FromLTRB(lefts[i] + 3, row.Top, lefts[i] + widths[i] - 3, row.Bottom);
					int steps = Steps(node);
					if (i == 0 && steps > 0) {
						if (node.HasChildren) {
							DrawExpandButton(g, new Rectangle(cell.Left + (steps - 1) * Indent, row.Top + (row.Height - 9) / 2, 9, 9), node.Expanded);
						}
						cell = Rectangle.FromLTRB(cell.Left + steps * Indent, cell.Top, cell.Right, cell.Bottom);
					}
					if (node == m_FocusedNode && ComboOf(columns[i]) != null) {
						ControlPaint.DrawComboButton(g, new Rectangle(cell.Right - 14, cell.Top + 1, 17, cell.Height - 3), Enabled ? ButtonState.Normal : ButtonState.Inactive);
						cell.Width -= 17;
					}
					TextRenderer.DrawText(g, CellText(node, columns[i]), Font, cell, active ? SystemColors.HighlightText : text, CellFormat);
					g.DrawLine(SystemPens.Control, lefts[i] + widths[i] - 1, row.Top, lefts[i] + widths[i] - 1, row.Bottom - 1);
				}
				g.DrawLine(SystemPens.Control, row.Left, row.Bottom - 1, row.Right, row.Bottom - 1);
				if (active && OptionsView.ShowFocusedFrame) {
					ControlPaint.DrawFocusRectangle(g, row);
				}
			}
			g.ResetClip();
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

		protected override void OnMouseDoubleClick(MouseEventArgs e) {
			base.OnMouseDoubleClick(e);
			if (e.Button == MouseButtons.Left && HitTest(e.Location, out TreeListNode node, out TreeListColumn column, out bool onButton) && !onButton && ComboOf(column) == null) {
				node.Expanded = !node.Expanded;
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
			} else if ((keyData == Keys.F2 || keyData == Keys.F4 || keyData == (Keys.Alt | Keys.Down)) && m_FocusedNode != null) {
				GetLayout(out TreeListColumn[] columns, out int[] lefts, out int[] widths);
				TreeListColumn column = columns.FirstOrDefault(c => ComboOf(c) != null);
				if (column != null) {
					OpenEditor(m_FocusedNode, column);
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			int index = Rows().IndexOf(m_FocusedNode);
			TreeListNode node = m_FocusedNode;
			e.Handled = true;
			switch (e.KeyData) {
				case Keys.Up: MoveFocus(index - 1); break;
				case Keys.Down: MoveFocus(index + 1); break;
				case Keys.PageUp: MoveFocus(index - VisibleRowCount); break;
				case Keys.PageDown: MoveFocus(index + VisibleRowCount); break;
				case Keys.Home: MoveFocus(0); break;
				case Keys.End: MoveFocus(m_Rows.Count - 1); break;
				case Keys.Right:
				case Keys.Add:
					if (node != null && !node.Expanded && node.HasChildren) {
						node.Expanded = true;
					} else if (node != null && e.KeyData == Keys.Right && node.Nodes.Count > 0) {
						FocusedNode = node.Nodes[0];
					}
					break;
				case Keys.Left:
				case Keys.Subtract:
					if (node != null && node.Expanded) {
						node.Expanded = false;
					} else if (node?.ParentNode != null && e.KeyData == Keys.Left) {
						FocusedNode = node.ParentNode;
					}
					break;
				default: e.Handled = false; break;
			}
		}

		private static TreeListNode FindNode(TreeListNodes nodes, Func<TreeListNode, bool> match) {
			foreach (TreeListNode node in nodes) {
				TreeListNode found = match(node) ? node : FindNode(node.Nodes, match);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		private static string CellText(TreeListNode node, TreeListColumn column) => node.GetValue(column)?.ToString() ?? string.Empty;

		private static RepositoryItemComboBox ComboOf(TreeListColumn column) {
			RepositoryItemComboBox combo = column?.ColumnEdit as RepositoryItemComboBox;
			return combo != null && column.OptionsColumn.AllowEdit && !column.OptionsColumn.ReadOnly && !combo.ReadOnly ? combo : null;
		}

		private static void DrawExpandButton(Graphics g, Rectangle box, bool expanded) {
			g.FillRectangle(SystemBrushes.Window, box);
			g.DrawRectangle(SystemPens.ControlDark, box);
			g.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
			if (!expanded) {
				g.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
			}
		}

		/// <summary>Indent steps before a node's text in the first column.</summary>
		private int Steps(TreeListNode node) => node.Level + (OptionsView.ShowRoot ? 1 : 0);

		/// <summary>The shown nodes, top to bottom.</summary>
		private List<TreeListNode> Rows() {
			if (!m_RowsValid) {
				m_Rows.Clear();
				AddRows(Nodes);
				m_RowsValid = true;
			}
			return m_Rows;
		}

		private void AddRows(TreeListNodes nodes) {
			foreach (TreeListNode node in nodes) {
				m_Rows.Add(node);
				if (node.Expanded) {
					AddRows(node.Nodes);
				}
			}
		}

		/// <summary>The area inside the border and the scroll bar, and where the visible columns lie in it.</summary>
		private Rectangle GetLayout(out TreeListColumn[] columns, out int[] lefts, out int[] widths) {
			Rectangle area = Rectangle.Inflate(ClientRectangle, -1, -1);
			area.Width -= m_ScrollBar.Visible ? m_ScrollBar.Width : 0;
			columns = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex).ToArray();
			int total = columns.Sum(c => Math.Max(1, c.Width));
			lefts = new int[columns.Length];
			widths = new int[columns.Length];
			for (int i = 0, left = area.Left; i < columns.Length; left += widths[i++]) {
				lefts[i] = left;
				widths[i] = i == columns.Length - 1 ? area.Right - left : Math.Max(columns[i].MinWidth, area.Width * Math.Max(1, columns[i].Width) / total);
			}
			return area;
		}

		private bool HitTest(Point point, out TreeListNode node, out TreeListColumn column, out bool onButton) {
			Rectangle area = GetLayout(out TreeListColumn[] columns, out int[] lefts, out int[] widths);
			int top = area.Top + HeaderHeight;
			int row = point.Y < top ? -1 : m_TopRow + (point.Y - top) / RowHeight;
			bool hit = area.Contains(point) && row >= 0 && row < Rows().Count;
			node = hit ? m_Rows[row] : null;
			int i = Array.FindIndex(lefts, left => left > point.X) - 1;
			i = i == -2 ? columns.Length - 1 : i;
			column = hit && i >= 0 ? columns[i] : null;
			int steps = hit ? Steps(node) : 0;
			onButton = i == 0 && steps > 0 && node.HasChildren && point.X >= lefts[0] + 3 + (steps - 1) * Indent - 3 && point.X < lefts[0] + 3 + steps * Indent - 4;
			return hit;
		}

		private void UpdateScrollBar() {
			int count = Rows().Count;
			m_TopRow = Math.Max(0, Math.Min(m_TopRow, count - VisibleRowCount));
			Rectangle inside = Rectangle.Inflate(ClientRectangle, -1, -1);
			m_ScrollBar.Bounds = new Rectangle(inside.Right - m_ScrollBar.Width, inside.Top, m_ScrollBar.Width, inside.Height);
			if (count > VisibleRowCount) {
				m_ScrollBar.Maximum = count - 1;
				m_ScrollBar.LargeChange = VisibleRowCount;
				m_ScrollBar.Value = m_TopRow;
			}
			m_ScrollBar.Visible = count > VisibleRowCount;
		}

		private void ScrollIntoView(TreeListNode node) {
			int index = Rows().IndexOf(node);
			if (index >= 0) {
				m_TopRow = Math.Min(index, Math.Max(m_TopRow, index - VisibleRowCount + 1));
				UpdateScrollBar();
			}
		}

		private void MoveFocus(int index) {
			if (Rows().Count > 0) {
				FocusedNode = m_Rows[Math.Max(0, Math.Min(m_Rows.Count - 1, index))];
			}
		}

		private void OpenEditor(TreeListNode node, TreeListColumn column) {
			ScrollIntoView(node);
			Rectangle area = GetLayout(out TreeListColumn[] columns, out int[] lefts, out int[] widths);
			int i = Array.IndexOf(columns, column);
			int top = area.Top + HeaderHeight + (Rows().IndexOf(node) - m_TopRow) * RowHeight;
			RepositoryItemComboBox combo = ComboOf(column);
			m_Popup = PopupList.Open(this, new Rectangle(lefts[i], top, widths[i], RowHeight), combo.ListItems(), node.GetValue(column), combo.DropDownRows,
				value => node.SetValue(column, value));
		}
	}
}
