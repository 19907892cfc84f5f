// Stand-in for the DevExpress WinForms controls, built on System.Windows.Forms: pop-up menus of bar items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars {
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class ItemClickEventArgs : EventArgs {
		public ItemClickEventArgs(BarItem item) => Item = item;
		public BarItem Item { get; }
	}

	// Owns the items of the pop-up menus and the controller of their hints.
	public class BarManager : Component, ISupportInitialize {
		public BarManager(IContainer container) => container.Add(this);

		public Control Form { get; set; }
		public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
		public int MaxItemId { get; set; }
		public ToolTipController ToolTipController { get; set; }

		// Links are always ready in the stand-in.
		public void ForceLinkCreate() { }

		// The controller set, or else a new one that stays set.
		public ToolTipController GetToolTipController() => ToolTipController ?? (ToolTipController = new ToolTipController());

		public void BeginInit() { }
		public void EndInit() { }
	}

	// Where bars would dock; the stand-in has no bars, so it takes no room.
	public class BarDockControl : Control {
		public BarDockControl() => SetStyle(ControlStyles.Selectable, false);

		protected override Size DefaultSize => Size.Empty;
	}

	public abstract class BarItem {
		protected BarItem(BarManager manager, string caption) {
			Manager = manager;
			Caption = caption;
		}

		public event ItemClickEventHandler ItemClick;
		public BarManager Manager { get; }
		public string Caption { get; set; }
		public int Id { get; set; }
		public object Tag { get; set; }
		internal void OnItemClick() => ItemClick?.Invoke(Manager, new ItemClickEventArgs(this));
	}

	public class BarButtonItem : BarItem {
		public BarButtonItem(BarManager manager, string caption) : base(manager, caption) { }
	}

	public class BarSubItem : BarItem {
		public BarSubItem(BarManager manager, string caption) : base(manager, caption) { }
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
	}

	public class BarItemLink {
		internal BarItemLink(BarItem item, bool beginGroup) {
			Item = item;
			BeginGroup = beginGroup;
		}

		public BarItem Item { get; }
		// The stand-in only has menus, so every link is in one.
		public bool IsLinkInMenu => true;
		internal bool BeginGroup { get; }
	}

	public class BarItemLinkCollection : IEnumerable<BarItemLink> {
		private readonly List<BarItemLink> m_Links = new List<BarItemLink>();

		// beginGroup puts a separator before the item.
		public BarItemLink Add(BarItem item, bool beginGroup = false) {
			BarItemLink link = new BarItemLink(item, beginGroup);
			m_Links.Add(link);
			return link;
		}

		public IEnumerator<BarItemLink> GetEnumerator() => m_Links.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	// A context menu of item links, built anew each time it is shown.
	public class PopupMenu : Component, ISupportInitialize {
		private ContextMenuStrip m_Menu;

		public PopupMenu(IContainer container) => container.Add(this);

		public BarManager Manager { get; set; }
		public string Name { get; set; }
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

		public void ShowPopup(Point screenPoint) {
			m_Menu?.Dispose();
			m_Menu = new ContextMenuStrip();
			Fill(m_Menu.Items, ItemLinks);
			m_Menu.Show(screenPoint);
		}

		public void BeginInit() { }
		public void EndInit() { }

		protected override void Dispose(bool disposing) {
			if (disposing) {
				m_Menu?.Dispose();
			}
			base.Dispose(disposing);
		}

		private static void Fill(ToolStripItemCollection menuItems, BarItemLinkCollection links) {
			foreach (BarItemLink link in links) {
				if (link.BeginGroup && menuItems.Count > 0) {
					menuItems.Add(new ToolStripSeparator());
				}
				ToolStripMenuItem menuItem = new ToolStripMenuItem(link.Item.Caption);
				BarItem item = link.Item;
				if (item is BarSubItem subItem) {
					Fill(menuItem.DropDownItems, subItem.ItemLinks);
				} else {
					menuItem.Click += delegate { item.OnItemClick(); };
				}
				menuItems.Add(menuItem);
			}
		}
	}
}
