using System;
using System.Collections.Generic;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
	/// <summary>
	/// An IExporterEx supplies additional data to its Setup method that enables it to display a job document selection combo box.
	/// This class does the same thing, but is itself an IExporter that can be used within this connector. The release data of
	/// this class' Setup method can override that provided by the calling IExporterEx.
	/// </summary>
	internal class FileType : IExporterEx, IExporter, IComparable
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="exporter">Adapt this object to an IExporter.</param>
		/// <param name="job">Get the document batches to export here.</param>
		/// <param name="releaseData">Keyword value pairs to replace keywords in format strings.</param>
		internal FileType(IExporterEx exporter, IJob job, IDictionary<string,string> releaseData)
		{
			m_Exporter = exporter;
			m_ReleaseData = new Dictionary<string, string>();
			m_Documents = new List<IDocument>();
			// Documents and release data are filled only when the current batch exists and holds
			// at least one document; otherwise both stay empty.
			if (releaseData.ContainsKey("CurrentBatchName"))
			{
				IBatch batch = job.GetBatch(releaseData["CurrentBatchName"]);
				if (null != batch)
				{
					// Get the current batch.
					if (0 < batch.DocumentCount)
					{
						// Batch documents are numbered from one, so the loop runs from 1 up to and
						// including DocumentCount.
						for (int documentNumber = 1; documentNumber <= batch.DocumentCount; documentNumber++)
							m_Documents.Add(batch.GetDocument(documentNumber));
						// The keys are renamed into the form the wrapped exporter reads, and the
						// batch name itself is not passed on.
						m_ReleaseData.Add("document_name_format", "Document {0}");
						if (releaseData.ContainsKey("CurrentDocumentNumber"))
							m_ReleaseData.Add("current_document_number", releaseData["CurrentDocumentNumber"]);
						if (releaseData.ContainsKey("CurrentPageNumber"))
							m_ReleaseData.Add("current_page_number", releaseData["CurrentPageNumber"]);
					}
				}
			}
		}

		/// <summary>
		/// Display document type settings panel. The Setup method of export connectors uses this to acquire file format specific document type settings.
		/// </summary>
		internal void Setup()
		{
			// This overload uses the release data built in the constructor, not the data passed in
			// by the caller.
			m_Exporter.Setup(m_ReleaseData, m_Documents);
		}

		#region Implementation - Interface IExporter

		/// <summary>
		/// Get the unique component identity. This identity will be used to store exporter settings in the job profile.
		/// </summary>
		public Guid Id { get { return m_Exporter.Id; } }

		/// <summary>
		/// Get the component name. The application can use this value to display a list of discovered export components.
		/// </summary>
		public string Name { get { return m_Exporter.Name; } }

		/// <summary>
		/// Get the component description. The application can display this description to the user to provide details about
		/// the associated export type.
		/// </summary>
		public string Description { get { return m_Exporter.Description; } }

		/// <summary>  
		/// Get the recommended file extension for the associated export type.
		/// </summary>
		public string DefaultExtension { get { return m_Exporter.DefaultExtension; } }

		/// <summary>
		/// Get the customizable flag. This flag indicates whether the application needs to call IExporter.Setup
		/// to configure settings for an exporter.
		/// </summary>
		public bool IsCustomizable { get { return m_Exporter.IsCustomizable; } }

		/// <summary>
		/// Deserialize the exporter settings. This method is called during the component initialization process or when
		/// the application determines that settings should be restored to a previous state.
		/// </summary>
		/// <param name="input">The serialized settings to restore.</param>
		/// <exception cref="E_DESERIALIZE_FAILED">If unable to restore settings from the supplied stream.</exception>
		public void DeserializeSettings(System.IO.Stream input)
		{
			m_Exporter.DeserializeSettings(input);
		}

		/// <summary>
		/// Serialize the exporter settings. This method is called from IJob::ExportStateToFile to serialize all export settings to the job file.
		/// </summary>
		/// <param name="output">The destination stream into which to serialize setting data.</param>
		/// <exception cref="E_SERIALIZE_FAILED">If an error occurs while serializing settings to the supplied stream.</exception>
		public void SerializeSettings(System.IO.Stream output)
		{
			m_Exporter.SerializeSettings(output);
		}

		/// <summary>
		/// Prompt the user for settings. The application calls this method when user configuration of export settings is desired.
		/// </summary>
		/// <param name="releaseData">Keyword value pairs that replace keywords in format strings.</param>
		public void Setup(IDictionary<string, string> releaseData)
		{
			// The caller's release data is used here, but the document list still comes from the
			// constructor.
			m_Exporter.Setup(releaseData, m_Documents);
		}

		#endregion
		#region Implementation - Interface IExporterEx

		/// <summary>
		/// Prompt the user for settings. The application calls this method when user configuration of export settings is desired.
		/// It gives the exporter access to the documents to be exported for the purpose of displaying a document selection combo box..
		/// </summary>
		/// <param name="releaseData">Keyword value pairs to replace keywords in format strings.</param>
		/// <param name="documents">Present a combo box consisting of this list's document titles for user selection of sample document for previewing.  The seleceted document will be passed to the preview document method.</param>
		public void Setup(IDictionary<string, string> releaseData, List<IDocument> documents)
		{
			m_Exporter.Setup(releaseData, documents);
		}

		#endregion

		/// <summary>
		/// Describe this instance object.
		/// </summary>
		/// <returns>Instance object description.</returns>
		public override string ToString()
		{
			// The text before the first space in the description is used as a prefix, so "PDF
			// Image file" with name "X" becomes "PDF - X"; a description with no space is used
			// whole.
			return string.Format("{0} - {1}", Description.Split(' ')[0], Name);
		}

		/// <summary>
		/// Implement the IComparable interface.
		/// </summary>
		/// <param name="obj">The object to compare.</param>
		/// <returns>The result of the comparison.</returns>
		public int CompareTo(object obj)
		{
			// Ordering is by the display text, so sorted lists appear in the same order shown to
			// the user.
			return ToString().CompareTo(obj.ToString());
		}

		private readonly IExporterEx m_Exporter;
		private readonly IDictionary<string, string> m_ReleaseData;
		private readonly List<IDocument> m_Documents;
	}
}
