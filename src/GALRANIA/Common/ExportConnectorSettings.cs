using System;
using System.IO;

namespace GALRANIA.Common
{
	/// <summary>
	/// The licence state of an export connector. Only the licence server can accept an activation
	/// code: CheckActivated asks it, and nothing stored here activates the connector by itself.
	/// </summary>
	internal class ExportConnectorSettings
	{
		/// <summary>Raised when the licence server accepts the activation code.</summary>
		internal static event EventHandler Activated;

		/// <summary>Raised when an activation found expiring has expired.</summary>
		internal static event EventHandler Expired;

		/// <summary>The settings of the connector created last.</summary>
		internal static ExportConnectorSettings Instance
		{
			get { return m_Instance; }
		}

		/// <summary>
		/// Create the connector's settings from the host's licence data and the activation code saved
		/// before.
		/// </summary>
		internal static void CreateInstance(string stringId, string serialNumber, int licenseLevel)
		{
			m_Instance = new ExportConnectorSettings(stringId, serialNumber, licenseLevel);
		}

		private ExportConnectorSettings(string stringId, string serialNumber, int licenseLevel)
		{
			m_FileName = Path.Combine(Path.GetDirectoryName(Utilities.GetSpecialName(Utilities.SpecialName.ExportLogDirectory, stringId)), "Activation.dat");
			ExpressId = serialNumber;
			ExpressActivated = !string.IsNullOrEmpty(serialNumber) && 0 < licenseLevel;
			m_ActivationCode = string.Empty;
			try
			{
				using (FileStream input = File.OpenRead(m_FileName))
				using (Deserializer d = new Deserializer(input))
				{
					m_ActivationCode = d.ReadString();
					m_ExpiryDate = DateTime.FromBinary(Convert.ToInt64(d.ReadString()));
				}
			}
			catch (Exception)
			{
				// Nothing saved yet: not activated.
			}
		}

		/// <summary>
		/// Keep the activation code in the connector's own file.
		/// </summary>
		internal void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(m_FileName));
			using (FileStream output = File.Create(m_FileName))
			using (Serializer s = new Serializer(output))
			{
				s.Write(ActivationCode);
				s.Write(m_ExpiryDate.ToBinary().ToString());
			}
		}

		/// <summary>
		/// Ask the licence server whether the activation code is valid for this Express, and raise
		/// Activated or Expired when the state changes.
		/// </summary>
		internal bool CheckActivated()
		{
			bool wasActivated = IsActivated;
			m_IsActivated = ExpressActivated && CB.LicenseServer.Verify(ExpressId, ActivationCode);
			if (IsActivated && !wasActivated && null != Activated)
				Activated(this, EventArgs.Empty);
			if (IsExpired && null != Expired)
				Expired(this, EventArgs.Empty);
			return IsActivated && !IsExpired;
		}

		/// <summary>The host's serial number.</summary>
		internal readonly string ExpressId;

		/// <summary>True when the host itself is licensed.</summary>
		internal readonly bool ExpressActivated;

		/// <summary>The activation code entered for this connector.</summary>
		internal string ActivationCode
		{
			get { return m_ActivationCode; }
		}

		/// <summary>True once the licence server accepted the activation code.</summary>
		internal bool IsActivated
		{
			get { return m_IsActivated; }
		}

		/// <summary>True for a trial activation, which ends on its expiry date.</summary>
		internal bool IsExpiring
		{
			get { return DateTime.MinValue != m_ExpiryDate; }
		}

		internal bool IsExpired
		{
			get { return IsExpiring && DateTime.Now > m_ExpiryDate; }
		}

		private static ExportConnectorSettings m_Instance;
		private readonly string m_FileName;
		private string m_ActivationCode;
		private bool m_IsActivated;
		private DateTime m_ExpiryDate = DateTime.MinValue;
	}
}
