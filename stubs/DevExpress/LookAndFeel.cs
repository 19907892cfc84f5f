// Stand-in for the DevExpress WinForms controls, built on System.Windows.Forms: look-and-feel settings.
namespace DevExpress.LookAndFeel {
	// The stand-in controls always draw in the system style, so a skin changes nothing.
	public class UserLookAndFeel {
		public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
		public void SetSkinStyle(string skinName) { }
	}
}
