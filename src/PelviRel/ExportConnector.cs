/*
 * Exports each document as a multipage file to a remote repository through the m_DocuShare
 * destination, and enforces demonstration limits when the connector is not activated.
 * DeserializeSettings must run before StartRelease. StartRelease reads the license, checks the
 * settings, picks the output converter, opens the destination and checks the index field mapping.
 * StartBatch records the batch and its start time; Release then converts each document to a
 * temporary file, builds its name and index values, and uploads it. EndRelease closes the
 * destination, committing only on success, and then closes the temporary directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using CB_ProductInfo;
using Kofax.Eclipse.Base;

namespace PelviRel
{
    /// <summary>
    /// Gives options to save Kofax Express documents in DocuShare repositories.
    /// </summary>
    public class ExportConnector : IReleaseScript2, IReleaseScript, ICbProductInfo
    {
        #region Local definitions

        /// <summary>
        /// Demonstration limits checked in StartBatch: a batch with 11 documents, or with 101 pages
        /// in total, is rejected, while 10 documents and 100 pages pass.
        /// </summary>
        private const int MaxiDocuments = 10;
        private const int MaxiPages = 100;

        #endregion

        /// <summary>
        /// One identifier serves as Name and as the key passed to the settings, temp directory and
        /// log directory helpers.
        /// </summary>
        internal static string StringId
        {
            get
            {
                return "DocuShare";
            }
        }

        #region IReleaseScript2 Members

        public Guid Id
        {
            get 
            {
                // Taken from the GuidAttribute on this assembly, so the id stays fixed as long as
                // that attribute does.
                return new Guid(((GuidAttribute)Attribute.GetCustomAttribute(System.Reflection.Assembly.GetAssembly(this.GetType()), typeof(GuidAttribute), false)).Value);
            }
        }

        public string Name
        {
            get
            {
                return StringId;
            }
        }

        public string Description
        {
            get 
            {
                return "Export to DocuShare";
            }
        }

        public ReleaseMode WorkingMode
        {
            get 
            {
                return ReleaseMode.MultiPage;
            }
        }

        /// <summary>
        /// Only multipage mode is accepted, which matches the per-document Release below.
        /// </summary>
        public bool IsSupported(ReleaseMode mode)
        {
            return (mode == WorkingMode);
        }

        public void DeserializeSettings(Stream input)
        {
            // Replaces m_Settings. StartRelease, Setup, SerializeSettings and Release all read it,
            // so this must run before them.
            m_Settings = DocuShareSettings.Deserialize(StringId, input);
        }

        public void SerializeSettings(Stream output)
        {
            m_Settings.Serialize(StringId, output);
        }

        public void Setup(IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData)
        {
            m_Settings.Setup(StringId, exporters, job, releaseData, licenseData);
        }

        public void CustomizeSettings(IList<IExporter> exporters, IJob job, IApplication licenseData)
        {
            // Closes the destination without committing and drops the converter, so StartRelease
            // must pick a converter again before Release can run.
            m_DocuShare.Close(false);
            m_FileTypeConverter = null;
        }

        public object StartBatch(IBatch batch)
        {
            m_Batch = batch;
            // The start time is fixed once per batch and goes into every document name built in
            // Release.
            m_ExportStart = DateTime.Now;
            
            if (!m_Activated)
            {
                // This prefix is added to both the limit error and the confirmation prompt when
                // activation has expired.
                string expiredMessage = GALRANIA.Common.ExportConnectorSettings.Instance.IsExpired ? "Your Activation Code has expired. " : "";

                if (MaxiDocuments < batch.DocumentCount || MaxiPages < GALRANIA.Common.Utilities.BatchPageCount(batch))
                {
                    string message = string.Format("You are currently running in demonstration mode, only batches containing up to {0} documents or a total of {1} images can be exported." + Environment.NewLine +
                        "Please delete some documents or images and try again.", MaxiDocuments, MaxiPages);
                    // The hint about activating is added only when an ExpressId is present.
                    string extraMessage = string.IsNullOrEmpty(GALRANIA.Common.ExportConnectorSettings.Instance.ExpressId) ? "" : Environment.NewLine + "To switch the selected export connector to production mode, click 'Activate...' in the export setup dialog.";

                    throw new Exception(expiredMessage + message + extraMessage);
                }

                GALRANIA.Common.Utilities.SetThemeName(GALRANIA.Common.AppProfileSettings.Instance.ThemeName);

                string questionMessage = string.Format("Do you want to export batch {0}?", batch.Name);
                // With an activation code present, the user must confirm the batch, and any answer
                // other than Yes aborts the export by throwing. Without a code, no prompt is
                // shown.
                if (!string.IsNullOrEmpty(GALRANIA.Common.ExportConnectorSettings.Instance.ActivationCode))
                { 
                    // With activation key valid
                    if (System.Windows.Forms.DialogResult.Yes != GALRANIA.Common.SupraMessageBox.Show(DevExpress.LookAndFeel.UserLookAndFeel.Default,
                        expiredMessage + "You are currently running in demonstration mode, a stamp may be applied to some or all images." + System.Environment.NewLine + System.Environment.NewLine + questionMessage,
                        Name))
                    {
                        throw new Exception("Export cancelled by user.");
                    }
                }
            }

            // No per-batch handle is returned.
            return null;
        }

        public void Release(IDocument nullFieldDocument)
        {
            // The document is wrapped in NoNullFieldDocument and, when not activated, also in
            // StampedDocument before conversion, so the converted file comes from the outer
            // wrapper.
            IDocument doc0 = new GALRANIA.Common.NoNullFieldDocument(nullFieldDocument);
            IDocument doc = m_Activated ? doc0 : new GALRANIA.Common.StampedDocument(doc0);
            // The converted file gets a new name in the temp directory opened by StartRelease,
            // using the converter's own extension.
            string filename = GALRANIA.Common.TempDirectory.NewShortFileName("." + m_FileTypeConverter.DefaultExtension);
            m_FileTypeConverter.Convert(doc, filename);

            string documentName;
            try
            {
                // Index values are collected by position and passed to the name evaluator along
                // with the batch name, start time, document number, page count and current time.
                // Any failure here, including reading a value, is reported only as an invalid
                // document name.
                m_IndexFieldValues = new System.Collections.Generic.List<string>();
                for (int i = 0; i < doc.IndexDataCount; i++)
                {
                    string indexFieldValue = doc.GetIndexDataValue(i);
                    m_IndexFieldValues.Add(indexFieldValue);
                }

                documentName = EvaluateDocumentName.Instance.Evaluate(m_Settings.DocumentName, m_Batch.Name, m_ExportStart, doc.Number, doc.PageCount, DateTime.Now, m_IndexFieldValues);
            }
            catch (Exception)
            {
                throw new Exception("Invalid document name.");
            }

            // Index fields
            System.Collections.Generic.IDictionary<string, string> indexArray = new System.Collections.Generic.Dictionary<string, string>();
            // Each mapping entry pairs a destination field id (Key) with an Express field label
            // (Value). Entries with no label, or whose document value comes back null, are left
            // out.
            foreach (System.Collections.Generic.KeyValuePair<string, string> pair in m_Settings.IndexFieldMapping)
            {
                if (!string.IsNullOrEmpty(pair.Value))
                {
                    string indexFieldValue = doc.GetIndexDataValue(pair.Value);
                    if (null != indexFieldValue)
                    {
                        indexArray.Add(pair.Key, indexFieldValue);
                    }
                }
            }
            // The upload uses the content type, collection, collection id and date format from the
            // settings.
            m_DocuShare.UploadFile(filename, m_Settings.ExportContentType, m_Settings.Repository, m_Settings.RepositoryId, documentName, indexArray, m_Settings.DateFormat);
        }

        // Inherited (old) interface. Invalid export mode
        public object StartDocument(IDocument doc)
        {
            throw new Exception("Multipage connector is called like a single-page one: " + Name);
        }

        // Inherited (old) interface. Invalid export mode
        public void Release(IPage page)
        {
            throw new Exception("Multipage connector is called like a single-page one: " + Name);
        }

        // Inherited (old) interface. Invalid export mode
        public void EndDocument(IDocument doc, object handle, ReleaseResult result)
        {
            throw new Exception("Multipage connector is called like a single-page one: " + Name);
        }

        public void EndBatch(IBatch batch, object handle, ReleaseResult result)
        {
        }

        public void EndRelease(object handle, ReleaseResult result)
        {
            try
            {
                // Commits only when the release result is Successful; any other result closes
                // without committing.
                m_DocuShare.Close(ReleaseResult.Successful == result);
            }
            finally
            {
                // Runs even if closing the destination throws, so the temp directory is closed in
                // either case.
                GALRANIA.Common.TempDirectory.Close();
            }
        }

        #endregion

        #region IReleaseScript Members (obsolete methods)

        public void Setup(IList<IExporter> exporters, IIndexField[] indexFields, IDictionary<string, string> releaseData)
        {
            throw new Exception("Obsolete method is called: Setup() v1.0");
        }

        public object StartRelease(IList<IExporter> exporters, IIndexField[] indexFields, IDictionary<string, string> releaseData)
        {
            throw new Exception("Obsolete method is called: StartRelease() v1.0");
        }

        #endregion

        #region Local properties

        private readonly PelviRel.DocuShare.IDestination m_DocuShare = new PelviRel.DocuShare.DestDocuShare();

        private bool m_Activated;
        private DocuShareSettings m_Settings;
        private IDocumentOutputConverter m_FileTypeConverter;
        private IBatch m_Batch;
        private DateTime m_ExportStart;
        private System.Collections.Generic.List<string> m_IndexFieldValues;
        private IIndexField[] m_IndexFields;
        #endregion

        public object StartRelease(IList<IExporter> exporters, IIndexField[] indexFields, IDictionary<string, string> releaseData, IApplication licenseData)
        {
            // The settings instance is rebuilt from the license data on each release. Activation
            // is decided once here and reused by StartBatch and Release.
            GALRANIA.Common.ExportConnectorSettings.CreateInstance(StringId, licenseData.SerialNumber, licenseData.LicenseLevel);
            m_Activated = GALRANIA.Common.ExportConnectorSettings.Instance.CheckActivated();

            m_IndexFields = indexFields;
            // The temp directory must be open before Release creates files in it.
            GALRANIA.Common.TempDirectory.Open(StringId, 899999999);

            if (!GALRANIA.Common.Utilities.IsExpectedKofaxExpressVersion())
            {
                throw new Exception(string.Format("The version of Kofax Express is not the expected one ({0})", "3.1 or 3.2"));
            }

            // Check data
            if (string.Empty == m_Settings.Repository)
            {
                // Each required setting is compared against the empty string, and a missing one
                // stops the release before any connection is made.
                throw new Exception("No collection selected in the export setup dialog box.");
            }
            if (string.Empty == m_Settings.RepositoryId)
            {
                throw new Exception("No collection id. Please browse and select a destination collection in the export setup dialog box.");
            }
            if (string.Empty == m_Settings.DocumentName)
            {
                throw new Exception("No document name defined in the export setup dialog box.");
            }

            string logDir = string.Empty;
            // With logging on, the user is shown the log folder and must answer Yes to continue.
            if (m_Settings.Log)
            {
                logDir = GALRANIA.Common.Utilities.GetSpecialName(GALRANIA.Common.Utilities.SpecialName.ExportLogDirectory, StringId);

                GALRANIA.Common.Utilities.SetThemeName(GALRANIA.Common.AppProfileSettings.Instance.ThemeName);
                if (System.Windows.Forms.DialogResult.Yes != GALRANIA.Common.SupraMessageBox.Show(DevExpress.LookAndFeel.UserLookAndFeel.Default, string.Format("Logging is enabled.\r\n\r\nThe communication information will be saved in:\r\n{0}\r\n\r\nThis option should only be used temporarily during testing.\r\n\r\nDo you want to continue?", logDir), Name))
                {
                    throw new Exception("Export cancelled by user.");
                }
            }

            // The first exporter whose Id equals the FileType setting is used. It must also
            // implement IDocumentOutputConverter, otherwise the check below fails.
            foreach (IExporter exporter in exporters)
            {
                if (exporter.Id == m_Settings.FileType)
                {
                    m_FileTypeConverter = exporter as IDocumentOutputConverter;
                    break;
                }
            }
            if (null == m_FileTypeConverter)
            {
                throw new Exception("Cannot find file type converter.");
            }

            // The connection must be open before the mapping check, because that check queries the
            // destination's index fields.
            m_DocuShare.Open(logDir, new Uri(m_Settings.Url), m_Settings.UserName, m_Settings.Password, m_Settings.Domain, false);

            // Check index field mapping validity
            {
                // found starts true, so an empty mapping passes. It is reset to false before each
                // lookup, so the finally block closes the connection without committing when a
                // lookup fails or throws midway, for example inside GetIndexFields.
                bool found = true;
                try
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, string> pair in m_Settings.IndexFieldMapping)
                    {
                        if (!string.IsNullOrEmpty(pair.Value))
                        {
                            // Check Right: DocuShare index field
                            found = false;
                            foreach (DocuShare.IndexField indexField in m_DocuShare.GetIndexFields(m_Settings.ExportContentType))
                            {
                                // string.Compare with two arguments is case-sensitive, so 'Title'
                                // does not match 'title'.
                                if (0 == string.Compare(indexField.Id, pair.Key))
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                throw new Exception("Invalid 'Index Fields' mapping. See in the export setup dialog box.");
                            }

                            // Check Left: Express index field
                            found = false;
                            foreach (IIndexField express_indexfield in m_IndexFields)
                            {
                                // Express fields are matched by their Label against the mapping
                                // Value, using the same case-sensitive comparison.
                                if (0 == string.Compare(express_indexfield.Label, pair.Value))
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                throw new Exception(string.Format("Express index field '{0}', as defined in the export setup dialog box, does not exist.", pair.Value));
                            }
                        }
                    }
                }
                finally
                {
                    if (!found)
                    {
                        m_DocuShare.Close(false);
                    }
                }
            }

            // The value true is returned as the release handle.
            return true;
        }

        public IDictionary<string, string[]> ProductInfos(IDictionary<string, string[]> parameters)
        {
            // The parameters argument is not read; the result is a fixed set of entries built from
            // this connector's id, name and assembly version.
            IDictionary<string, string[]> rc = new Dictionary<string, string[]>();

            rc.Add("GALRANIA.Id", new string[] { "0", Id.ToString(), Name, StringId, System.Reflection.Assembly.GetAssembly(this.GetType()).GetName().Version.ToString(), "Kofax Express,Export Connectors", "Kofax Express,3.2" });
            rc.Add("GALRANIA.Exp.Bin", new string[] { "Interop.DSGATEWAY.dll", "Interop.DSITEMENUMLib.dll", "Interop.DSServerMap.dll" });
            rc.Add("GALRANIA.Exp.Bin.DelIfLast", new string[] { "CB_ProductInfo.dll" });

            return rc;
        }
    }
}
