// Stand-in for the DevExpress WinForms controls, built on System.Windows.Forms: appearance and hints.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils {
	public enum ToolTipLocation { Default, RightBottom }

	/// <summary>Colors of an editor; Color.Empty keeps the system color.</summary>
	public class AppearanceObject {
		private Color m_ForeColor;
		internal event EventHandler Changed;
		public Color ForeColor { get => m_ForeColor; set { m_ForeColor = value; Changed?.Invoke(this, EventArgs.Empty); } }
	}

	/// <summary>The lines of a hint.</summary>
	public class SuperToolTip {
		public List<string> Items { get; } = new List<string>();
	}

	public class ToolTipControllerShowEventArgs : EventArgs {
		public SuperToolTip SuperTip { get; set; }
		public ToolTipLocation ToolTipLocation { get; set; }
	}

	/// <summary>Shows one hint at a time by the mouse pointer, over the active form.</summary>
	public class ToolTipController : Component {
		private readonly ToolTip m_ToolTip = new ToolTip();
		private Form m_ShownOn;

		public ToolTipController() { }
		public ToolTipController(IContainer container) => container.Add(this);

		/// <summary>Milliseconds the hint stays up.</summary>
		public int AutoPopDelay { get; set; } = 5000;

		public void ShowHint(ToolTipControllerShowEventArgs e) {
			HideHint();
			m_ShownOn = Form.ActiveForm;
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
