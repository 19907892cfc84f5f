using System;
using System.Collections.Generic;

namespace PelviRel.DocuShare
{
	/// <summary>
	/// An output server that documents are exported to.
	/// </summary>
	internal interface IDestination
	{
		/// <summary>Connect to the output server, optionally loading its types meta-data.</summary>
		void Open(string logDirectory, Uri uri, string userName, string password, string domain, bool loadTypes);

		/// <summary>Upload a file as a new item of a content type under the collection.</summary>
		void UploadFile(string sourceFileName, ContentType contentType, string collection, string collectionId, string destinationFileName, IDictionary<string, string> indexData, string dateFormat);

		/// <summary>The output root collection.</summary>
		Folder GetRoot();

		/// <summary>The child collections of a collection.</summary>
		List<Folder> GetFolders(Folder folder);

		/// <summary>The content types loaded by Open.</summary>
		List<ContentType> GetTypes();

		/// <summary>The index fields of a content type.</summary>
		List<IndexField> GetIndexFields(ContentType type);

		/// <summary>Stop accessing the output server.</summary>
		void Close(bool succeeded);

		/// <summary>True while a session is open.</summary>
		bool Connected { get; }
	}
}
