// Stand-in for the DevExpress WinForms controls, built on System.Windows.Forms: appearance and hints.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Utils {
	public enum ToolTipLocation { Default, RightBottom }

	// Colors of an editor; Color.Empty keeps the system color.
	public class AppearanceObject {
		private Color m_ForeColor;
		internal event EventHandler Changed;
		public Color ForeColor { get => m_ForeColor; set { m_ForeColor = value; Changed?.Invoke(this, EventArgs.Empty); } }
	}

	public class SuperToolTip {
		public List<string> Items { get; } = new List<string>();
	}

	public class ToolTipControllerShowEventArgs : EventArgs {
		public SuperToolTip SuperTip { get; set; }
		public ToolTipLocation ToolTipLocation { get; set; }
	}

	// Shows one hint at a time by the mouse pointer, over the active (or last shown) form.
	public class ToolTipController : Component {
		private readonly ToolTip m_ToolTip = new ToolTip();
		private Form m_ShownOn;

		public ToolTipController() { }
		public ToolTipController(IContainer container) => container.Add(this);

		public int AutoPopDelay { get; set; } = 5000;

		public void ShowHint(ToolTipControllerShowEventArgs e) {
			HideHint();
			m_ShownOn = Form.ActiveForm ?? Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
			if (m_ShownOn != null && e.SuperTip != null && e.SuperTip.Items.Count > 0) {
				Point at = Cursor.Position;
				at.Offset(e.ToolTipLocation == ToolTipLocation.RightBottom ? 16 : 0, 20);
				m_ToolTip.Show(string.Join(Environment.NewLine, e.SuperTip.Items), m_ShownOn, m_ShownOn.PointToClient(at), AutoPopDelay);
			}
		}

		public void HideHint() {
			if (m_ShownOn != null) {
				m_ToolTip.Hide(m_ShownOn);
				m_ShownOn = null;
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				m_ToolTip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
