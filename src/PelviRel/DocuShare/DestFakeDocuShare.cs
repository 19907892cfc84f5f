using System;
using System.Collections.Generic;

namespace PelviRel.DocuShare
{
	/// <summary>
	/// Fake DocuShare output, used for debugging.
	/// </summary>
	internal class DestFakeDocuShare : IDestination
	{
		#region Construction

		/// <summary>
		/// Constructor.
		/// </summary>
		public DestFakeDocuShare()
		{
			// Every Open and Close goes through this one server object, so it exists for the whole
			// life of the destination.
			m_Server = new FakeServer();
		}

		#endregion
		#region Interface IDestination

		/// <summary>
		/// Connect to the output server.
		/// </summary>
		/// <param name="logDirectory">The path of an existing directory.</param>
		/// <param name="uri">The Uri for accessing the output server.</param>
		/// <param name="userName">The user name for connecting to the output server.</param>
		/// <param name="password">The password for connecting to the output server.</param>
		/// <param name="domain">The domain for connecting to the output server.</param>
		/// <param name="loadTypes">True when we want to load the output types meta-data.</param>
		public void Open(string logDirectory, Uri uri, string userName, string password, string domain, bool loadTypes)
		{
			// Close an open session.
			Close(false);

			// Create log object.
			m_Log = new GALRANIA.DocuShare.Log(logDirectory);
			// The simulated server takes its address as a string, so the Uri is flattened here and
			// must not be null.
			m_Server.DocuShareAddress = uri.ToString();
			m_Server.UserName = userName;
			m_Server.Password = password;
			m_Server.Domain = domain;
			// The two flag values are combined and cast to uint, as the server's Options field
			// expects a raw bit mask rather than the enum.
			m_Server.Options = (uint) (Mode.NoErrorDlg | Mode.Silent);
			// Logon returns zero on success; any other value ends Open with an exception before
			// the connected flag is set.
			if (0 != m_Server.Logon())
				throw new Exception("Unable to connect to DocuShare.");

			// Clear checking list.
			m_FilesCreated = new List<string>();

			// The types list is rebuilt only on request, so GetTypes returns null if no Open call
			// ever asked for it.
			if (loadTypes)
			{
				// Gather output types meta-data.
				LoadTypes();
			}

			// The connected flag is set last, so it stays false whenever Logon or LoadTypes
			// throws.
			m_Connected = true;
		}

		/// <summary>
		/// Load the output types meta-data.
		/// </summary>
		private void LoadTypes()
		{
			m_Types = new List<ContentType>();

			ContentType ct = new ContentType("", "AssemblyInstructions");
			ct.IndexFields.Add(new IndexField("Author"));
			ct.IndexFields.Add(new IndexField("Description"));
			ct.IndexFields.Add(new IndexField("Summary"));
			ct.IndexFields.Add(new IndexField("Category"));
			ct.IndexFields.Add(new IndexField("Product Code"));
			ct.IndexFields.Add(new IndexField("Product Name"));
			m_Types.Add(ct);

			ct = new ContentType("", "File");
			ct.IndexFields.Add(new IndexField("Author"));
			ct.IndexFields.Add(new IndexField("Description"));
			ct.IndexFields.Add(new IndexField("Summary"));
			m_Types.Add(ct);

			ct = new ContentType("", "PatientRecord");
			ct.IndexFields.Add(new IndexField("Author"));
			ct.IndexFields.Add(new IndexField("Description"));
			ct.IndexFields.Add(new IndexField("Summary"));
			ct.IndexFields.Add(new IndexField("Birth Date"));
			ct.IndexFields.Add(new IndexField("Department"));
			ct.IndexFields.Add(new IndexField("First Name"));
			ct.IndexFields.Add(new IndexField("Last Name"));
			ct.IndexFields.Add(new IndexField("Patient Record Boolean"));
			ct.IndexFields.Add(new IndexField("Patient Record Date"));
			ct.IndexFields.Add(new IndexField("Patient Record Email"));
			ct.IndexFields.Add(new IndexField("Patient Record Float"));
			ct.IndexFields.Add(new IndexField("Patient Record Integer"));
			// This field is the only one with menu options, so the simulated setup dialog can
			// exercise its choice list.
			ct.IndexFields.Add(new IndexField("Patient Record Menu", "1", "2", "5", "9"));
			ct.IndexFields.Add(new IndexField("Patient Record String"));
			ct.IndexFields.Add(new IndexField("Patient Record Text"));
			ct.IndexFields.Add(new IndexField("Patient Record URL"));
			m_Types.Add(ct);

			// Dump for checking.
			// Log entries are numbered from one, so the first type is written as "Type_1".
			int typeNo = 0;
			foreach (ContentType type in m_Types)
			{
				// Each log entry holds the fields of its own type only.
				List<string> data = new List<string>();
				foreach (IndexField field in type.IndexFields)
				{
					data.Add(field.Id + "\t" +
						field.Label + "\t" +
						field.Custom + "\t" +
						field.PropType + "\t" +
						field.Required + "\t" +
						field.MultiValued + "\t" +
						field.Length + "\t" +
						field.Minimum + "\t" +
						field.Maximum + "\t" +
						string.Join("\t", field.MenuOptions.ToArray()));
				}
				m_Log.Write("Type_" + (typeNo + 1), data);
				typeNo++;
			}
		}

		/// <summary>
		/// Upload a file.
		/// </summary>
		/// <param name="sourceFileName">Full path to a file to be uploaded.</param>
		/// <param name="contentType">The content type of a file to be uploaded.</param>
		/// <param name="collection">The parent collection for the uploaded file.</param>
		/// <param name="collectionId">Path of collection containing file (null for root) (same as collection if idInDS property is not present).</param>
		/// <param name="destinationFileName">The path and/or name of the file.</param>
		/// <param name="indexData">Index property data key/value pairs.</param>
		/// <param name="dateFormat">The format for date properties.</param>
		public void UploadFile(string sourceFileName, ContentType contentType, string collection, string collectionId, string destinationFileName, IDictionary<string, string> indexData, string dateFormat)
		{
			// Backslashes become forward slashes, so "Batch\\Doc1" is recorded as "Batch/Doc1",
			// matching the server's path style.
			destinationFileName = destinationFileName.Replace('\\', '/');

			// Remember this so dispatching procedures can check for it.
			m_FilesCreated.Add(destinationFileName);
		}

		/// <summary>
		/// Get the output root collection.
		/// </summary>
		/// <returns>The output root collection.</returns>
		public Folder GetRoot()
		{
			// The root folder is named "/" and has an empty parent path, and GetFolders matches it
			// by that name.
			return new Folder(@"/", null, String.Empty);
		}

		/// <summary>
		/// Get all output child folders for the specified folder.
		/// </summary>
		/// <param name="folder">Return sub-folders of this folder.</param>
		public List<Folder> GetFolders(Folder folder)
		{
			// A sorted list returns the children alphabetically, so "Chair" comes before "Table"
			// whatever the insertion order.
			SortedList<string, Folder> folders = new SortedList<string, Folder>();
			// Folders are matched by name alone, so any name not listed here has no children and
			// yields an empty list.
			switch (folder.Name)
			{
				case @"/":
					folders.Add("Furniture", new Folder("Furniture", null, folder.Path));
					folders.Add("Patient Records", new Folder("Patient Records", null, folder.Path));
					break;
				case "Furniture":
					folders.Add("Table", new Folder("Table", null, folder.Path));
					folders.Add("Chair", new Folder("Chair", null, folder.Path));
					break;
				case "Patient Records":
					folders.Add("Scavo", new Folder("Scavo", null, folder.Path));
					folders.Add("Solis", new Folder("Solis", null, folder.Path));
					break;
			}
			List<Folder> folderList = new List<Folder>();
			foreach (KeyValuePair<string, Folder> kv in folders)
				folderList.Add(kv.Value);
			return folderList;
		}

		/// <summary>
		/// Get all output content types.
		/// </summary>
		/// <returns>All output content types.</returns>
		public List<ContentType> GetTypes()
		{
			return m_Types;
		}

		/// <summary>
		/// Get all index fields for the specified content type.
		/// </summary>
		/// <param name="type">Content type for which to get its index fields.</param>
		/// <returns>All index fields for the specified content type.</returns>
		public List<IndexField> GetIndexFields(ContentType type)
		{
			return type.IndexFields;
		}

		/// <summary>
		/// Stop accessing the output server.
		/// </summary>
		/// <param name="succeeded">True when all document scans were exported with no failures.</param>
		public void Close(bool succeeded)
		{
			// Logoff is called even when no session is open, since Open calls Close before it logs
			// on.
			m_Server.Logoff();
			m_Connected = false;
		}

		/// <summary>
		/// Query capability indicator.
		/// </summary>
		public bool Connected
		{
			get
			{
				return m_Connected;
			}
		}

		#endregion
		#region Private supporting members

		// Operation mode.
		[Flags]
		private enum Mode { NoErrorDlg = 0x00008000, Silent = 0x00004000 }

		private GALRANIA.DocuShare.Log m_Log;
		private bool m_Connected;
		private readonly FakeServer m_Server;
		private List<ContentType> m_Types;
		private List<string> m_FilesCreated;

		#endregion
	}
}
