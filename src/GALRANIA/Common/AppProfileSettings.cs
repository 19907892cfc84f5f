using System;
using System.Xml;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
	/// <summary>
	/// Support for reading application profile settings.
	/// </summary>
	internal class AppProfileSettings
	{
		private readonly string m_ThemeName;

		/// <summary>
		/// The name of the user specified application display theme.
		/// </summary>
		/// <returns>The name of the user specified application display theme.</returns>
		internal string ThemeName
		{
			get
			{
				// Reading the live theme can fail, so any exception falls back to the name stored
				// in the profile.
				try
				{
					// Retrieve it directly from the theme manager if at all possible.
					return Utilities.KofaxExpressMainWindow().ThemesManager.CurrentTheme.Name;
				}
				catch (Exception)
				{
					// Fall back on whatever we have saved in the app profile in case the theme manager doesn't work.
					return m_ThemeName;
				}
			}
		}

		/// <summary>
		/// Retrieve the application profile.
		/// </summary>
		internal static AppProfileSettings Instance
		{
			get
			{
				// The file must exist.
				XmlDocument doc = new XmlDocument();
				// Load throws if the profile file is missing, and that exception passes straight
				// to the caller.
				doc.Load(Utilities.GetSpecialName(Utilities.SpecialName.ExpressAppProfileName, ""));

				// Get the root.
				XmlNode root = doc.DocumentElement;
				// A root element with any other name means an unknown file layout, so it is
				// rejected rather than parsed.
				if (null == root || "SerializedRoot" != root.Name)
					throw new Exception("Application profile: Unexpected format.");

				// Create an app profile.
				return new AppProfileSettings(root.SelectSingleNode("AppSettings/Members"));
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="members">The serialized app profile stored in an XML document.</param>
		private AppProfileSettings(XmlNode members)
		{
			// A profile without a ThemeName node fails here with a null reference.
			m_ThemeName = members.SelectSingleNode("ThemeName").InnerText;
		}
	}
}
