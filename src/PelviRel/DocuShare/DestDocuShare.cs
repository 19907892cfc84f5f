/*
 * Uploads files into a DocuShare server through COM interop objects and describes the server's
 * document types and collections to the caller. Open logs on with the given credentials, resets
 * the per-session lists and, when asked, sends a PROPFIND request that LoadTypes parses into
 * ContentType objects with their IndexField lists. UploadFile renames the source file to its
 * destination name, creates a typed item, fills its standard and custom properties from the index
 * data, and uploads it under a collection handle from CreatePath. CreatePath walks the collections
 * level by level through GetFolders, creates missing levels and caches the resolved handles. Open
 * must run before UploadFile, because it creates the lists and the log that UploadFile writes to.
 */
using System;
using System.Collections.Generic;
namespace PelviRel.DocuShare
{
    class DestDocuShare : IDestination
    {
        #region Member Variables
        /// <summary>
        /// Created anew by each Open; receives named records for loaded types, custom field values
        /// and folder loads.
        /// </summary>
        private GALRANIA.DocuShare.Log m_Log;
        
        /// <summary>
        /// Set true only at the end of Open, after logon and any type load have succeeded; Close
        /// sets it back to false.
        /// </summary>
        private bool m_Connected;
        /// <summary>
        /// One server object serves the whole lifetime of the instance. Each Open reconfigures it
        /// and logs on again, and LoadTypes reuses its address and AuthToken for the gateway
        /// request.
        /// </summary>
        private readonly Interop.DSServerMap.Server m_Server;
        /// <summary>
        /// Stays null until LoadTypes runs, so after Open with loadTypes false, GetTypes returns
        /// null.
        /// </summary>
        private List<ContentType> m_Types;
        /// <summary>
        /// Destination paths, with '/' separators, of items whose DSUpload returned 0 in the
        /// current session.
        /// </summary>
        private List<string> m_FilesCreated;
        /// <summary>
        /// Parallel to m_ExistingDirectoriesId: entry i here is the key "collectionId:directory",
        /// and entry i there is that directory's collection handle. CreatePath always inserts into
        /// both lists at index 0 together, so the indices stay aligned.
        /// </summary>
        private List<string> m_ExistingDirectories;
        private List<string> m_ExistingDirectoriesId;
        #endregion
        public bool Connected
        {
            get
            {
                return this.m_Connected;
            }
        }
        /// <summary>
        /// Only builds the interop server object; nothing connects until Open.
        /// </summary>
        public DestDocuShare()
        {
            this.m_Server = new Interop.DSServerMap.Server();
        }
        /// <summary>
        /// If Logon or LoadTypes throws, m_Connected stays false. The lists are rebuilt on each
        /// call, so directory handles cached in an earlier session are never reused.
        /// </summary>
        public void Open(string logDirectory, Uri uri, string userName, string password, string domain, bool loadTypes)
        {
            // Logs off any previous session before reconfiguring the server; this runs even on the
            // first call.
            this.Close(false);
            this.m_FilesCreated = new List<string>();
            this.m_ExistingDirectories = new List<string>();
            this.m_ExistingDirectoriesId = new List<string>();

            this.m_Log = new GALRANIA.DocuShare.Log(logDirectory);

            this.m_Server.DocuShareAddress = uri.ToString();
            this.m_Server.UserName = userName;
            this.m_Server.Password = password;
            this.m_Server.Domain = domain;
            // The two Mode flags combine to 0xC000 (0x4000 | 0x8000).
            this.m_Server.Options = (int)(Mode.Silent | Mode.NoErrorDlg);

            #region Log On
            // Any nonzero return from Logon is treated as failure.
            if (0 != this.m_Server.Logon())
            {
                throw new Exception("Unable to connect to DocuShare.");
            }
            #endregion

            if (loadTypes)
            {
                this.LoadTypes();
            }
            this.m_Connected = true;
        }
        /// <summary>
        /// Needs a logged-on server, because the gateway request carries its AuthToken. Only
        /// classschema elements whose base_class is File become ContentType objects, named from the
        /// name attribute and the first label child. Their fields come from the propschema children
        /// that pass the filter below. Any exception while parsing, such as a missing xmlns
        /// attribute or label, surfaces as the single "invalid Xml data" exception.
        /// </summary>
        private void LoadTypes()
        {
            System.Xml.XmlDocument o_Doc = new System.Xml.XmlDocument();

            // The list is replaced before the request is sent, so a failure later on leaves it
            // empty or partly filled.
            this.m_Types = new List<ContentType>();
            #region Build Request
            object version = "1.0";
            object encoding = "UTF-8";

            Interop.DSGateway.ClientRequest request = new Interop.DSGateway.ClientRequest();
            request.Method = "POST";
            request.RequestURI = "PROPFIND/Server";
            request.ContentData.DeclareXML(ref version, ref encoding);

            request.ContentData.Text = "<propfind><prop><schemata/></prop></propfind>";
            #endregion

            Interop.DSGateway.GatewayHandler h = new Interop.DSGateway.GatewayHandler();
            h.DSAccessData.DocuShareAddress = this.m_Server.DocuShareAddress;
            h.DSAccessData.AuthToken = this.m_Server.AuthToken;
            // Convert.ToInt32(true) yields 1.
            h.GatewaySettings.AddDSCGI = Convert.ToInt32(true);
            if (0 != h.Submit(request))
            {
                throw new Exception("Unable to retrieve the Document Types.");
            }
            Interop.DSGateway.ServerResponse response = h.ServerResponse;
            Interop.DSGateway.ContentData data = response.ContentData;

            try
            {
                o_Doc.LoadXml(data.Text);

                System.Xml.XmlNamespaceManager ns = new System.Xml.XmlNamespaceManager(o_Doc.NameTable);
                // The response declares a default namespace on its root, and XPath cannot match
                // default-namespace elements without a prefix, so that namespace is bound to the
                // prefix "default". If the root has no xmlns attribute, Attributes["xmlns"] is
                // null and the resulting exception becomes the invalid-Xml error.
                ns.AddNamespace("default", o_Doc.DocumentElement.Attributes["xmlns"].Value);
                System.Xml.XmlNodeList nlProp = o_Doc.SelectNodes("/default:multistatus/default:response/default:propstat/default:prop/default:schemata/default:classschema[default:base_class='File']", ns);
                List<string> recLog;
                // Position in this list sets the numeric property type as IndexOf + 1, for example
                // "String" gives 1, "Menu" gives 7 and "Email" gives 9. Any other type, including
                // a null one, gives IndexOf -1 and so 0, and that property is skipped.
                List<string> types = new List<string>("String Text URL Boolean Integer Float Menu Date Email".Split());
                foreach (System.Xml.XmlNode node in nlProp)
                {
                    ContentType type = new ContentType(node.Attributes["name"].Value, node.SelectNodes("default:label", ns)[0].InnerText);
                    System.Xml.XmlNodeList nodeList = node.SelectNodes("default:propschema", ns);
                    // Collects one tab-separated line per accepted field, written as record
                    // "Type_N", where N is the type's 1-based position in m_Types.
                    recLog = new List<string>();

                    foreach (System.Xml.XmlNode propNode in nodeList)
                    {
                        // Each value is null when its element is absent. For read_only, system,
                        // visible, required and multivalued only presence counts, not content.
                        string property = DestDocuShare.GetProperty(propNode, ns, "name");
                        string label = DestDocuShare.GetProperty(propNode, ns, "label");
                        string typeXML = DestDocuShare.GetProperty(propNode, ns, "type");
                        string readOnly = DestDocuShare.GetProperty(propNode, ns, "read_only");
                        string system = DestDocuShare.GetProperty(propNode, ns, "system");
                        string visible = DestDocuShare.GetProperty(propNode, ns, "visible");
                        string required = DestDocuShare.GetProperty(propNode, ns, "required");
                        string multivalued = DestDocuShare.GetProperty(propNode, ns, "multivalued");
                        string length = DestDocuShare.GetProperty(propNode, ns, "length");
                        string minimum = DestDocuShare.GetProperty(propNode, ns, "minimum");
                        string maximum = DestDocuShare.GetProperty(propNode, ns, "maximum");

                        // Because && binds tighter than ||, a property is accepted either when it
                        // has a name, label and type, is visible, and has neither read_only nor
                        // system, or when its label is Author, Description, Keywords or Summary
                        // regardless of those flags. For example, a read_only String property
                        // labelled Summary is accepted.
                        if (null != property && null != label && null != typeXML && null == readOnly && null == system && null != visible
                            || "Author" == label || "Description" == label || "Keywords" == label || "Summary" == label)
                        {
                            int propertyType = 1 + types.IndexOf(typeXML);
                            if (0 < propertyType)
                            {
                                List<string> menuOptions = new List<string>();
                                // Options keep document order; UploadFile stores an option's
                                // zero-based position as the selected value.
                                if ("Menu" == typeXML)
                                {
                                    foreach (System.Xml.XmlNode menuNode in propNode.SelectSingleNode("default:items", ns).SelectNodes("default:item", ns))
                                    {
                                        menuOptions.Add(menuNode.InnerText);
                                    }
                                }
                                // Custom is true only when the schema has no system element. A
                                // missing length, minimum or maximum becomes 0 through Int.
                                IndexField field = new IndexField(property, label, (null == system), (IndexField.PropertyType)propertyType, (null != required), (null != multivalued), DestDocuShare.Int(length), DestDocuShare.Int(minimum), DestDocuShare.Int(maximum), menuOptions);
                                type.Add(field);

                                recLog.Add(field.Id + "\t" + field.Label + "\t" + field.Custom + "\t" + field.PropType + "\t" + field.Required + "\t" + field.MultiValued + "\t" + field.Length + "\t" + field.Minimum + "\t" + field.Maximum + "\t" + string.Join("\t", field.MenuOptions.ToArray()));
                            }
                        }
                    }
                    this.m_Types.Add(type);
                    this.m_Log.Write("Type_" + this.m_Types.Count, recLog);
                }

            }
            catch (Exception)
            {
                throw new Exception("Unable to retrieve the Document Types, invalid Xml data.");
            }
        }
        /// <summary>
        /// Returns the InnerText of the first child with the given local name in the "default"
        /// namespace, or null when there is none. An empty element yields an empty string, not
        /// null.
        /// </summary>
        private static string GetProperty(System.Xml.XmlNode prop, System.Xml.XmlNamespaceManager manager, string propertyName)
        {
            System.Xml.XmlNode property = prop.SelectSingleNode("default:" + propertyName, manager);
            if (null != property)
            {
                return property.InnerText;
            }
            return null;
        }
        /// <summary>
        /// Null or empty text gives 0, so "255" gives 255 and a missing value gives 0. Non-numeric
        /// text makes Convert.ToInt32 throw, and inside LoadTypes that becomes the invalid-Xml
        /// error.
        /// </summary>
        private static int Int(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return Convert.ToInt32(value);
            }
            return 0;
        }
        /// <summary>
        /// The source file is renamed on disk before anything is validated, so it no longer has its
        /// original name even when a field check throws before DSUpload. Custom properties are set
        /// only for fields marked Custom whose Id is a key in indexData. The destination path is
        /// recorded only after DSUpload returns 0.
        /// </summary>
        public void UploadFile(string sourceFileName, ContentType contentType, string collection, string collectionId, string destinationFileName, System.Collections.Generic.IDictionary<string, string> indexData, string dateFormat)
        {
            // This name becomes both the item Title and the new name of the local file.
            string fileName = System.IO.Path.GetFileName(destinationFileName);

            // Rename to DocuShare collision avoidance
            string fileSource = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sourceFileName), "DorreNia");

            // File.Move throws when the target exists, so a leftover temporary file is deleted
            // first.
            if (System.IO.File.Exists(fileSource))
            {
                System.IO.File.Delete(fileSource);
            }
            // After this move the content exists only under the fixed temporary name, in the
            // source file's directory.
            System.IO.File.Move(sourceFileName, fileSource);

            string hackFileName;

            // Moves the file to the destination file name in the source directory, replacing any
            // file already there. For example, C:\in\scan01.tif with destination /A/B/Invoice.tif
            // ends up as C:\in\Invoice.tif. If any step here throws, fileSource keeps the
            // temporary path and the upload goes on with that file.
            try
            {
                hackFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sourceFileName), fileName);
                if (System.IO.File.Exists(hackFileName))
                {
                    System.IO.File.Delete(hackFileName);
                }
                System.IO.File.Move(fileSource, hackFileName);
                fileSource = hackFileName;
            }
            catch (Exception)
            {
                // Ignore
            }


            // Produces the '/' form recorded in m_FilesCreated. GetDirectoryName may return
            // backslashes again on Windows, and CreatePath normalises them once more.
            destinationFileName = destinationFileName.Replace('\\', '/');
            Interop.DSITEMENUMLib.IItemObj newItem;
            try
            {
                newItem = (Interop.DSITEMENUMLib.IItemObj)this.m_Server.CreateObject(contentType.Id);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Unable to create file with content type {0}, {1}.", contentType.Name, contentType.Id), e);
            }

            // The item's Name holds the local path of the renamed file.
            newItem.Name = fileSource;
            // The directory part of the destination is resolved, for example "/A/B" for
            // "/A/B/Invoice.tif".
            newItem.ParentHandle = this.CreatePath(collection, collectionId, System.IO.Path.GetDirectoryName(destinationFileName));

            newItem.Title = fileName;
            // Standard properties are read from the fixed lowercase keys summary, description,
            // author and keywords.
            newItem.Summary = GALRANIA.Common.Utilities.GetValue(indexData, "summary");
            newItem.Description = GALRANIA.Common.Utilities.GetValue(indexData, "description");
            newItem.Author = GALRANIA.Common.Utilities.GetValue(indexData, "author");
            newItem.Keywords = GALRANIA.Common.Utilities.GetValue(indexData, "keywords");
            // The MIME type comes from the original source extension, not from the destination
            // name.
            newItem.MimeType = GALRANIA.Common.Mime.Type(System.IO.Path.GetExtension(sourceFileName));
            
            foreach (IndexField field in GetIndexFields(contentType))
            {
                // Fields with a system element in the schema are not Custom and are skipped here
                // even when indexData holds a value for them.
                if (indexData.ContainsKey(field.Id) && field.Custom)
                {
                    // Each value is logged before it is validated, so the log also shows a value
                    // that then causes an exception.
                    this.m_Log.Write("Update_Field_" + field.Id, new List<string>(new string[] { field.PropType.ToString(), indexData[field.Id] }));
                    switch (field.PropType)
                    {
                        case IndexField.PropertyType.String:
                        case IndexField.PropertyType.URL:
                        case IndexField.PropertyType.Email:
                            {
                                string stringValue = indexData[field.Id];
                                // A Length of 0 means no limit; with Length 10, a 12-character
                                // value throws. Here continue moves on to the next field, so an
                                // empty value leaves the property unset instead of clearing it.
                                if (0 < field.Length && field.Length < stringValue.Length)
                                {
                                    throw new Exception(string.Format("Value length may not exceed {0}: {1}", field.Length, stringValue));
                                }
                                if (string.IsNullOrEmpty(stringValue))
                                {
                                     continue;
                                }
                                object value = stringValue;
                                newItem.set_CustomProp(field.Id, (int)Interop.DSITEMENUMLib.EnumPropertyObjectType.OO_PropStringType, ref value);
                                break;
                            }
                        case IndexField.PropertyType.Text:
                            {
                                string textValue = indexData[field.Id];
                                // Text values get no length check; an empty value is skipped as
                                // above.
                                if (string.IsNullOrEmpty(textValue))
                                {
                                    continue;
                                }
                                object value = textValue;
                                newItem.set_CustomProp(field.Id, (int)Interop.DSITEMENUMLib.EnumPropertyObjectType.OO_PropStringType, ref value);
                                break;
                            }
                        case IndexField.PropertyType.Boolean:
                            {
                                // A case-insensitive match with "1", "true" or "yes" gives true.
                                // Any other text, including an empty string, gives false, so
                                // Boolean fields are always set.
                                bool yesNo = (0 == string.Compare("1", indexData[field.Id], true)
                                    || 0 == string.Compare("true", indexData[field.Id], true)
                                    || 0 == string.Compare("yes", indexData[field.Id], true));
                                object value = yesNo;
                                newItem.set_CustomProp(field.Id, (int)Interop.DSITEMENUMLib.EnumPropertyObjectType.OO_PropBooleanType, ref value);
                                break;
                            }
                        case IndexField.PropertyType.Integer:
                            {
                                int intValue;
                                try
                                {
                                    // Empty or non-numeric text, or a number outside the Int32
                                    // range, throws here and is wrapped with the field label.
                                    intValue = Convert.ToInt32(indexData[field.Id]);
                                }
                                catch (Exception e)
                                {
                                    throw new Exception(string.Format("Invalid interger value for field {0}: {1}", field.Label, indexData[field.Id]), e);
                                }
                                // Minimum and Maximum come from Int, so a bound missing from the
                                // schema is 0; a Maximum of 0 means no maximum is applied.
                                if (field.Minimum > intValue)
                                {
                                    throw new Exception(string.Format("Value is too small {0}", intValue));
                                }
                                if (0 != field.Maximum && field.Maximum < intValue)
                                {
                                    throw new Exception(string.Format("Value is too large {0}", intValue));
                                }
                                object value = intValue;
                                newItem.set_CustomProp(field.Id, (int)Interop.DSITEMENUMLib.EnumPropertyObjectType.OO_PropIntegerType, ref value);
                                break;
                            }
                        case IndexField.PropertyType.Float:
                            {
                                double floatValue;
                                try
                                {
                                    floatValue = Convert.ToDouble(indexData[field.Id]);
                                }
                                catch (Exception e)
                                {
                                    throw new Exception(string.Format("Invalid float value for field {0}: {1}", field.Label, indexData[field.Id]), e);
                                }
                                object value = floatValue;
                                newItem.set_CustomProp(field.Id, (int)Interop.DSITEMENUMLib.EnumPropertyObjectType.OO_PropFloatType, ref value);
                                break;
                            }
                        case IndexField.PropertyType.Menu:
                            {
                                // The option loop below uses Length as its bound on MenuOptions,
                                // so the schema's length must equal the number of items read.
                                if (field.MenuOptions.Count != field.Length)
                                {
                                    throw new Exception(string.Format("Unexpected menu options count: {0}, {1}", field.MenuOptions.Count, field.Length));
                                }
                                // Reset and Clear empty the property's value list, so only the
                                // options listed in indexData end up selected.
                                Interop.DSITEMENUMLib.IEnumPropValues values = (Interop.DSITEMENUMLib.IEnumPropValues)newItem.get_CustomProp(field.Id, (int)Interop.DSITEMENUMLib.EnumPropertyObjectType.OO_EnumPropValuesType);
                                values.reset();
                                values.Clear();
                                // Input is a comma-separated list of labels, each trimmed and
                                // compared exactly (case-sensitive) with the options. Each match
                                // adds a value holding the option's zero-based index as text. With
                                // options Red, Green, Blue, the input "Blue, Red" adds "2" and
                                // then "0". An unknown label throws.
                                foreach (string value in indexData[field.Id].Split(','))
                                {
                                    string menu = value.Trim();
                                    bool found = false;
                                    for (int i = 0; i < field.Length; i++)
                                    {
                                        if (menu == field.MenuOptions[i])
                                        {
                                            Interop.DSITEMENUMLib.IPropValue newValue = values.newItem();
                                            newValue.value = i.ToString();
                                            found = true;
                                        }
                                    }
                                    if (!found)
                                    {
                                        throw new Exception(string.Format("Invalid menu option: {0}", value));
                                    }
                                }
                                break;
                            }
                        case IndexField.PropertyType.Date:
                            {
                                // -1 marks a component the format has not supplied.
                                int year = -1;
                                int month = -1;
                                int day = -1;
                                // At each position of dateFormat the tokens DD, MM and YYYY are
                                // tried in that order, and each reads digits at the same position
                                // in the value. Format and value must therefore line up character
                                // by character; for "YYYYMMDD", year comes from characters 0-3,
                                // month from 4-5 and day from 6-7. Any other character, including
                                // a lowercase token, advances one position. A value that is too
                                // short or not numeric gives "Invalid date."
                                for (int i = 0; i < dateFormat.Length; )
                                {
                                    try
                                    {
                                        if (i <= dateFormat.Length - 2 && "DD" == dateFormat.Substring(i, 2))
                                        {
                                            day = Convert.ToInt32(indexData[field.Id].Substring(i, 2));
                                            i += 2;
                                        }
                                        else if (i <= dateFormat.Length - 2 && "MM" == dateFormat.Substring(i, 2))
                                        {
                                            month = Convert.ToInt32(indexData[field.Id].Substring(i, 2));
                                            i += 2;
                                        }
                                        else if (i <= dateFormat.Length - 4 && "YYYY" == dateFormat.Substring(i, 4))
                                        {
                                            year = Convert.ToInt32(indexData[field.Id].Substring(i, 4));
                                            i += 4;
                                        }
                                        else
                                        {
                                            i++;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        throw new Exception("Invalid date.");
                                    }
                                }
                                // A format that lacks any of DD, MM or YYYY is rejected.
                                if ((-1 == day) || (-1 == month) || (-1 == year))
                                {
                                    throw new Exception("Unexpected date format.");
                                }
                                DateTime date;
                                try
                                {
                                    // The DateTime constructor rejects impossible values such as
                                    // month 13 or day 31 in a 30-day month.
                                    date = new DateTime(year, month, day);
                                }
                                catch (Exception e)
                                {
                                    throw new Exception(string.Format("Invalid date value for field {0}: {1} ({2}-{3}-{4})", field.Label, indexData[field.Id], year, month, day), e);
                                }
                                object value = date;
                                newItem.set_CustomProp(field.Id, (int)Interop.DSITEMENUMLib.EnumPropertyObjectType.OO_PropDateType, ref value);
                                break;
                            }
                    }
                }
            }
        
            // A nonzero code aborts with that code in the message, and the path is not recorded.
            int result = newItem.DSUpload();
            if (0 != result)
            {
                throw new Exception(string.Format("File upload failed, error {0}.", result));
            }
            this.m_FilesCreated.Add(destinationFileName);
        }
        /// <summary>
        /// Wraps the server's top-level object as a folder named "/" with an empty parent path.
        /// </summary>
        public Folder GetRoot()
        {
            return new Folder("/", (Interop.DSITEMENUMLib.IItemObj)this.m_Server.CreateObject("Server"), string.Empty);
        }
        /// <summary>
        /// Loads the children of the folder's item and returns only collections, ordered by title
        /// through SortedList's default string comparer. When titles repeat, the first child wins.
        /// Any exception is logged and an empty or partial list is returned instead, so CreatePath
        /// then treats that level as absent and creates it. Results other than Success, such as
        /// NoItems, also return an empty list.
        /// </summary>
        public List<Folder> GetFolders(Folder folder)
        {
            SortedList<string, Folder> folders = new SortedList<string, Folder>();
            Interop.DSITEMENUMLib.IItemObj item = null;
            try
            {
                item = folder.ID;
                Result result = (Result)item.DSLoadChildren();
                this.m_Log.Write("GetFolder_" + folder.ID, result.ToString() + " " + folder.Name); 
                switch (result)
                {
                    case Result.Success:
                        Interop.DSITEMENUMLib.IEnumObj children = (Interop.DSITEMENUMLib.IEnumObj)item.EnumObjects((int)Content.Children);
                        children.reset();
                        // Iterates until NextPos reports 0.
                        while (0 != children.NextPos)
                        {
                            Interop.DSITEMENUMLib.IItemObj child = children.nextItem;
                            if ((int)ItemType.Collection == child.TypeNum && !folders.ContainsKey(child.Title))
                            {
                                folders.Add(child.Title, new Folder(child.Title, child, folder.Path));
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this.m_Log.Write("GetFolder_Error", e.Message);
            }
            this.m_Log.Write("GetFolder_Folders", folders.Count.ToString());
            List<Folder> list = new List<Folder>();
            foreach (KeyValuePair<string, Folder> pair in folders)
            {
                list.Add(pair.Value);
            }
            return list;
        }
        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<ContentType> GetTypes()
        {
            return this.m_Types;
        }
        /// <summary>
        /// Returns the type's own field list; UploadFile iterates it to set custom properties.
        /// </summary>
        public List<IndexField> GetIndexFields(ContentType type)
        {
            return type.IndexFields;
        }
        /// <summary>
        /// Logs off and clears Connected; the session lists and the log stay until the next Open
        /// replaces them.
        /// </summary>
        public void Close(bool succeeded)
        {
            this.m_Server.Logoff();
            this.m_Connected = false;
        }
        /// <summary>
        /// Returns the handle of collection/directory, creating each missing level. Resolved
        /// directories are cached for the session by collection and directory, so later files in
        /// the same directory need no server lookups.
        /// </summary>
        private string CreatePath(string collection, string collectionId, string directory)
        {
            // The cache key joins collectionId and the normalised directory with ':'. Lookup is an
            // exact string match, so "/A/B" and "A/B" are different entries.
            directory = directory.Replace('\\', '/');
            int i = this.m_ExistingDirectories.IndexOf(collectionId + ":" + directory);
            if (0 <= i)
            {
                return this.m_ExistingDirectoriesId[i];
            }
            // Outer slashes are trimmed before the parent path is taken, so collection "/Root/Sub"
            // gives parent "Root" and name "Sub". A trailing slash on collection gives an empty
            // name.
            string parentPath = (System.IO.Path.GetDirectoryName(collection.Trim('/', '\\'))).Replace('\\', '/');
            string folderName = System.IO.Path.GetFileName(collection);
            Folder folder = new Folder(folderName, (Interop.DSITEMENUMLib.IItemObj)this.m_Server.CreateObject(collectionId), parentPath);
            string path = string.Empty;
            // Empty segments from leading or doubled slashes are skipped. Each segment is matched
            // by exact title among the current folder's child collections, and a new collection is
            // created under that folder when none matches. The variable path only builds error
            // text such as "/A" and then "/A/B".
            foreach (string part in directory.Split('/'))
            {
                if (string.Empty != part)
                {
                    path = string.Format("{0}/{1}", path, part);
                    bool found = false;
                    foreach (Folder next in GetFolders(folder))
                    {
                        if (next.Name == part)
                        {
                            folder = next;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        Interop.DSITEMENUMLib.IItemObj item;
                        try
                        {
                            // A nonzero DSCreate result and any exception from the interop calls
                            // both end in the "Unable to create collection" error for that level.
                            item = (Interop.DSITEMENUMLib.IItemObj)this.m_Server.CreateObject("Collection");
                            item.ParentHandle = folder.Handle;
                            item.Title = part;
                            if (0 != item.DSCreate())
                            {
                                throw new Exception(string.Format("Unable to create collection {0}.", path));
                            }
                        }
                        catch (Exception e)
                        {
                            throw new Exception(string.Format("Unable to create collection {0}.", path), e);
                        }
                        folder = new Folder(item.Title, item, folder.Path);
                    }
                }
            }
            // A directory is cached only after every level has resolved, so a failure caches
            // nothing and the next call retries from the collection root.
            this.m_ExistingDirectories.Insert(0, collectionId + ":" + directory);
            this.m_ExistingDirectoriesId.Insert(0, folder.Handle);
            return folder.Handle;
        }


        #region Enums
        /// <summary>
        /// Combined into the server's Options in Open.
        /// </summary>
        [Flags]
        private enum Mode
        {
            Silent = 0x4000,
            NoErrorDlg = 0x8000
        }
        /// <summary>
        /// Return codes of DSLoadChildren; GetFolders acts only on Success.
        /// </summary>
        private enum Result
        {
            Cancel = -1,
            Success = 0,
            NoItems = 259,
            UploadMissesRequiredField = -400
        }
        /// <summary>
        /// Children is 14, the sum of Folders, Documents and NonDocuments (2 + 4 + 8).
        /// </summary>
        [Flags]
        private enum Content
        {
            Folders = 2,
            Documents = 4,
            NonDocuments = 8,
            Identity = 32,
            Descendants = 64,
            Ascendants = 128,
            Children = 14
        }
        /// <summary>
        /// Compared with each child's TypeNum in GetFolders to keep only collections.
        /// </summary>
        private enum ItemType
        {
            Collection = 2,
            Document = 3
        }
        #endregion
    }
}
