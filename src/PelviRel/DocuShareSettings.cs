using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using GALRANIA.Common;
using PelviRel.DocuShare;
using PelviRel.Dialog;
using Kofax.Eclipse.Base;

namespace PelviRel
{
	/// <summary>
	/// Export DocuShare settings.
	/// </summary>
	internal class DocuShareSettings
	{
		#region Construction

		/// <summary>
		/// Deserialize connector settings. The IExporter Setup method persists the settings, and the IJob ExportForBatch method retrieves the settings.
		/// </summary>
		/// <param name="stringId">The connector string id.</param>
		/// <param name="input">The serialized settings.</param>
		/// <returns>The deserialized connector settings.</returns>
		/// <exception cref="System.Exception">Unexpected serialization version.</exception>
		private DocuShareSettings(string stringId, Stream input)
		{
			// Each format version writes its fields in a fixed order, and each case below must
			// read them back in exactly that order.
			using (Deserializer d = new Deserializer(input))
			{
				// Set defaults in case the settings have never been deserialized before.
				IndexFieldMapping = new Dictionary<string, string>();
				// These defaults cover the fields that older formats never stored.
				ExportContentType = new ContentType();
				RepositoryId = String.Empty;

				// Retrieve settings.
				try
				{
					// The leading integer is the format version; the Serialize method always
					// writes 3.
					switch (d.ReadInt32())
					{
						case 0:
							Url = d.ReadString();
							Connected = d.ReadBoolean();
							UserName = d.ReadString();
							Password = d.ReadPassword();
							// Format 0 stored no domain, so the fixed default is used.
							Domain = "DocuShare";
							Log = d.ReadBoolean();
							FileType = d.ReadGuid();
							Repository = d.ReadString();
							DocumentName = d.ReadString();
							// Formats 0 and 1 hold a string in this slot that is read and
							// discarded, which keeps the stream aligned for the fields after it.
							d.ReadString();
							// The count is read once, then decremented before each pass, so a
							// count of 2 reads two key/value pairs and a count of zero reads none.
							for (int i = d.ReadInt32(); 0 <= --i; )
								IndexFieldMapping.Add(d.ReadString(), d.ReadString());
							// Format 0 stored no date format, so a fixed default is assigned.
							DateFormat = "YYYYMMDD";
							break;
						case 1:
							Url = d.ReadString();
							Connected = d.ReadBoolean();
							UserName = d.ReadString();
							Password = d.ReadPassword();
							Domain = d.ReadString();
							Log = d.ReadBoolean();
							FileType = d.ReadGuid();
							Repository = d.ReadString();
							DocumentName = d.ReadString();
							d.ReadString();
							for (int i = d.ReadInt32(); 0 <= --i; )
								IndexFieldMapping.Add(d.ReadString(), d.ReadString());
							DateFormat = d.ReadString();
							break;
						case 2:
							Url = d.ReadString();
							Connected = d.ReadBoolean();
							UserName = d.ReadString();
							Password = d.ReadPassword();
							Domain = d.ReadString();
							Log = d.ReadBoolean();
							FileType = d.ReadGuid();
							Repository = d.ReadString();
							DocumentName = d.ReadString();
							ExportContentType = new ContentType(d);
							for (int i = d.ReadInt32(); 0 <= --i; )
								IndexFieldMapping.Add(d.ReadString(), d.ReadString());
							DateFormat = d.ReadString();
							break;
						case 3:
							Url = d.ReadString();
							Connected = d.ReadBoolean();
							UserName = d.ReadString();
							Password = d.ReadPassword();
							Domain = d.ReadString();
							Log = d.ReadBoolean();
							FileType = d.ReadGuid();
							Repository = d.ReadString();
							RepositoryId = d.ReadString();
							DocumentName = d.ReadString();
							ExportContentType = new ContentType(d);
							for (int i = d.ReadInt32(); 0 <= --i; )
								IndexFieldMapping.Add(d.ReadString(), d.ReadString());
							DateFormat = d.ReadString();
							break;
						default:
							// An unknown version ends up in the catch below, which replaces every
							// setting with the defaults.
							throw new Exception(stringId + ": Deserialization: Unexpected version.");
					}
				}
				catch (Exception)
				{
					// Provide V4.0 default connection settings.
					Url = "";
					// Any read failure, including a truncated stream, discards the partially read
					// values and restores the full set of defaults.
					Connected = false;
					UserName = string.Empty;
					Password = string.Empty;
					Password = string.Empty;
					Domain = "DocuShare";
					Log = false;
					FileType = new Guid(@"{2B1F36CB-D295-45c4-85CB-11D743DFDBE4}");
					Repository = string.Empty;
					RepositoryId = string.Empty;
					DocumentName = @"<BatchName>""/""<DocNumberWithZero[8]>";
					ExportContentType = new ContentType();
					IndexFieldMapping = new Dictionary<string, string>();
					DateFormat = "YYYYMMDD";
				}
			}
		}

		#endregion
		#region Serialization

		/// <summary>
		/// Deserialize the connector settings.
		/// </summary>
		/// <param name="stringId">The connector string id.</param>
		/// <param name="input">The serialized settings.</param>
		/// <returns>The deserialized connector settings.</returns>
		internal static DocuShareSettings Deserialize(string stringId, Stream input)
		{
			return new DocuShareSettings(stringId, input);
		}

		/// <summary>
		/// Serialize the export settings.
		/// </summary>
		/// <param name="stringId">The connector string id.</param>
		/// <param name="output">Serialize the connector settings into here.</param>
		internal void Serialize(string stringId, Stream output)
		{
			using (Serializer s = new Serializer(output))
			{
				// This version number must match the newest case in the constructor, and the write
				// order below must match how that case reads.
				s.Write(3);
				s.Write(Url);
				s.Write(Connected);
				s.Write(UserName);
				s.WritePassword(Password);
				s.Write(Domain);
				s.Write(Log);
				s.Write(FileType);
				s.Write(Repository);
				s.Write(RepositoryId);
				s.Write(DocumentName);
				ExportContentType.Write(s);
				s.Write(IndexFieldMapping.Count);
				foreach (var kv in IndexFieldMapping)
				{
					s.Write(kv.Key);
					s.Write(kv.Value);
				}
				s.Write(DateFormat);
			}
		}

		#endregion
		#region Dialog

		/// <summary>
		/// Configure connector settings: Display the Setup Dialog.
		/// </summary>
		/// <param name="stringId">The connector string id.</param>
		/// <param name="exporters">All eligible exporters.</param>
		/// <param name="job">The job in which a file is created by an exporter.</param>
		/// <param name="releaseData">The release data required by exporters to be launched for setup during export.</param>
		/// <param name="licenseData">General application state.</param>
		internal void Setup(string stringId, IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData)
		{
			// Guarantee the connector singleton instance is available to the dialog.
			ExportConnectorSettings.CreateInstance(stringId, licenseData.SerialNumber, licenseData.LicenseLevel);
			// The instance is saved before the dialog opens, so the dialog finds a stored copy.
			ExportConnectorSettings.Instance.Save();

			// Get the log directory in case we need it for troubleshooting.
			string logDirectory = Utilities.GetSpecialName(Utilities.SpecialName.ExportLogDirectory, stringId);

			// Display the settings panel.
			using (SetupDialog settings = new SetupDialog(logDirectory, Log, exporters, job, releaseData, licenseData))
			{
				settings.Url = this.Url;
				settings.UserName = this.UserName;
				settings.Password = Password;
				settings.Domain = this.Domain;
				settings.FileType = this.FileType;
				settings.Repository = this.Repository;
				settings.RepositoryId = this.RepositoryId;
				settings.DocumentName = this.DocumentName;
				settings.ContentType = this.ExportContentType;
				// The dialog is given the same dictionary object, so edits it makes in place may
				// remain even when it is cancelled.
				settings.IndexFieldMapping = this.IndexFieldMapping;
				settings.DateFormat = this.DateFormat;

				// Show the dialog.
				if (DialogResult.OK == settings.ShowDialog(Connected))
				{
					// Only OK copies the dialog's values back; any other result keeps the settings as
					// they were.
					Url = settings.Url;
					Connected = settings.Connected;
					UserName = settings.UserName;
					Password = settings.Password;
					Domain = settings.Domain;
					Log = settings.Log;
					FileType = settings.FileType;
					Repository = settings.Repository;
					RepositoryId = settings.RepositoryId;
					DocumentName = settings.DocumentName;
					ExportContentType = settings.ContentType;
					IndexFieldMapping = settings.IndexFieldMapping;
					DateFormat = settings.DateFormat;
				}
			}
		}

		#endregion
		#region Public members 

		internal bool Connected;
		internal bool Log;
		internal string Url = String.Empty;
		internal string UserName = String.Empty;
		internal string Password = String.Empty;
		internal string Domain = String.Empty;
		internal Guid FileType = Guid.Empty;
		internal string Repository = String.Empty;
		internal string RepositoryId = String.Empty;
		internal string DocumentName = String.Empty;
		internal ContentType ExportContentType = new ContentType();
		internal Dictionary<string, string> IndexFieldMapping = new Dictionary<string, string>();
		internal string DateFormat = String.Empty;

		#endregion
	}
}
