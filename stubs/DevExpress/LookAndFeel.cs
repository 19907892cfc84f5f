// Stand-in for the DevExpress WinForms controls, built on System.Windows.Forms: look-and-feel settings.
namespace DevExpress.LookAndFeel {
	// Remembers the skin name; the stand-in controls always draw in the system style.
	public class UserLookAndFeel {
		public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
		public string SkinName { get; private set; } = "DevExpress Style";
		public void SetSkinStyle(string skinName) => SkinName = skinName;
	}
}
