/*
 * Checks the connector's rules directly, without the setup dialog. It covers reading stored
 * settings in each older format or falling back to defaults, and evaluating, localizing and
 * normalizing the document title template. It also covers the checks made before a release and the
 * uploads to the fixture's server. Settings tests write a stream by hand with Serializer and read
 * it back through DocuShareSettings.Deserialize. Release and upload tests each work inside a
 * Fixture disposed at the end of its using block, and inspect what the server stored through
 * Fixture.Items. The upload tests share Open, Upload and Patient, which build a valid patient
 * record and let one field vary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExpressHost;
using GALRANIA.Common;
using Kofax.Eclipse.Base;
using PelviRel.DocuShare;
using Xunit;

namespace PelviRel.Tests
{
	/// <summary>
	/// The rules that the jobs rest on.
	/// </summary>
	public class RuleTests
	{
		#region Settings formats

		/// <summary>
		/// Writes the fields in the order Deserialize reads them: format 0 lacks the domain and the
		/// date format, and formats below 2 write a string where format 2 writes a ContentType.
		/// </summary>
		[Theory]
		[InlineData(0)]
		[InlineData(1)]
		[InlineData(2)]
		public void ReadsOlderSettingsFormats(int format)
		{
			MemoryStream stream = new MemoryStream();
			using (Serializer s = new Serializer(stream))
			{
				s.Write(format);
				s.Write("file:///store");
				s.Write(true);
				s.Write("scanner");
				s.WritePassword("secret");
				// From format 1 on a domain is stored; for format 0 the assertion expects the
				// default domain instead.
				if (0 < format)
					s.Write("Domain" + format);
				s.Write(true);
				s.Write(Guid.Empty);
				s.Write("/Inbox");
				s.Write("<BatchName>");
				// Before format 2 a string stands where the content type goes; it is read and
				// dropped, so ExportContentType.Id comes back empty.
				if (2 > format)
					s.Write("discarded");
				else
					new ContentType("Document", "Document").Write(s);
				// A mapping count of 1, then one server property and the express field mapped to
				// it.
				s.Write(1);
				s.Write("doc_number");
				s.Write("Number");
				if (0 < format)
					s.Write("DD?MM?YYYY");
			}
			// Rewind so Deserialize starts at the first written value.
			stream.Position = 0;
			DocuShareSettings settings = DocuShareSettings.Deserialize(ExportConnector.StringId, stream);
			// No repository id is written in any of these formats, so it comes back empty; format
			// 0 also gets the YYYYMMDD date format by default.
			Assert.Equal(new object[] { "file:///store", true, "scanner", "secret", 0 < format ? "Domain" + format : "DocuShare", true, Guid.Empty, "/Inbox", "", "<BatchName>", 2 == format ? "Document" : "", "Number", 0 < format ? "DD?MM?YYYY" : "YYYYMMDD" },
				new object[] { settings.Url, settings.Connected, settings.UserName, settings.Password, settings.Domain, settings.Log, settings.FileType, settings.Repository, settings.RepositoryId, settings.DocumentName, settings.ExportContentType.Id, settings.IndexFieldMapping["doc_number"], settings.DateFormat });
		}

		/// <summary>
		/// Each input is one Deserialize cannot use in full, the empty stream among them; every
		/// case must yield the same defaults, including the default file type and title template.
		/// </summary>
		[Theory]
		[InlineData(new byte[0])]
		[InlineData(new byte[] { 4, 0, 0, 0, 0 })]
		[InlineData(new byte[] { 3, 0, 0, 0, 2, (byte)'f', (byte)'i', 1, 2, (byte)'u', (byte)'s' })]
		public void FallsBackToDefaultSettings(byte[] data)
		{
			DocuShareSettings settings = DocuShareSettings.Deserialize(ExportConnector.StringId, new MemoryStream(data));
			Assert.Equal(new object[] { "", false, "", "DocuShare", new Guid("{2B1F36CB-D295-45c4-85CB-11D743DFDBE4}"), "", "<BatchName>\"/\"<DocNumberWithZero[8]>", 0, "YYYYMMDD" },
				new object[] { settings.Url, settings.Connected, settings.UserName, settings.Domain, settings.FileType, settings.Repository, settings.DocumentName, settings.IndexFieldMapping.Count, settings.DateFormat });
		}

		#endregion
		#region Document title

		[Fact]
		public void EvaluatesTheTitle()
		{
			EvaluateDocumentName title = EvaluateDocumentName.Instance;
			DateTime start = new DateTime(2024, 3, 7, 8, 9, 10);
			List<string> values = new List<string> { "A-1" };
			// With the default template, DocNumberWithZero[8] pads document 12 to 00000012, and
			// the quoted "/" is copied between batch name and number.
			Assert.Equal("Batch001/00000012", title.Evaluate("<BatchName>\"/\"<DocNumberWithZero[8]>", "Batch001", start, 12, 3, start, values));
			// Export and non-export date tags both read the same start time here. The quoted
			// backslash comes out as a slash, DocNumber and PageCount give 12 and 3, IndexValue1
			// gives A-1, and each Quote tag gives a literal quote around x.
			Assert.Equal("2024/03/07-080910 12 3 A-1 \"x\"", title.Evaluate("<ExportYear>\"\\\"<Month>\"/\"<ExportDay>\"-\"<Hour><ExportMinute><Second>\" \"<DocNumber>\" \"<PageCount>\" \"<IndexValue1>\" \"<Quote>\"x\"<Quote>", "B", start, 12, 3, start, values));
			// A value beyond the document's, an unknown tag, an unbalanced quote and a trailing separator are invalid.
			foreach (string invalid in new[] { "<IndexValue2>", "<Unknown>", "\"open", "<BatchName>\"/\"" })
				Assert.ThrowsAny<Exception>(() => title.Evaluate(invalid, "B", start, 1, 1, start, values));
		}

		[Fact]
		public void LocalizesAndNormalizesTheTitle()
		{
			EvaluateDocumentName title = EvaluateDocumentName.Instance;
			// With a null menu and callback, the call still registers Customer as the name of
			// index value 1, which Localize then shows as {Customer}.
			title.UpdateMenu(null, null, new List<string> { "Customer" });
			string stored = "<BatchName>\"/Scan \"<IndexValue1>";
			// Tags become braced display names and quoted literals lose their quotes.
			Assert.Equal("{Batch Name}/Scan {Customer}", title.Localize(stored));
			Assert.Equal(stored, title.Normalize(title.Localize(stored)));
			// Text without tags is wrapped in quotes as a single literal, and empty text stays
			// empty.
			Assert.Equal("\"Plain\"", title.Normalize("Plain"));
			Assert.Equal(string.Empty, title.Normalize(""));
			// A typed quote is kept as the <Quote> tag and shown again as a quote.
			Assert.Equal("\"a\"<Quote>\"b\"", title.Normalize("a\"b"));
			Assert.Equal("a\"b", title.Localize(title.Normalize("a\"b")));
			// A braced name that matches no tag cannot be normalized.
			Assert.ThrowsAny<Exception>(() => title.Normalize("{Unknown}"));
		}

		#endregion
		#region Release checks

		/// <summary>
		/// Each case spoils one setting of an otherwise complete fixture and expects the exact
		/// refusal text; the server case points the URL at a folder that does not exist.
		/// </summary>
		[Theory]
		[InlineData("collection", "No collection selected in the export setup dialog box.")]
		[InlineData("collection id", "No collection id. Please browse and select a destination collection in the export setup dialog box.")]
		[InlineData("title", "No document name defined in the export setup dialog box.")]
		[InlineData("converter", "Cannot find file type converter.")]
		[InlineData("server property", "Invalid 'Index Fields' mapping. See in the export setup dialog box.")]
		[InlineData("express field", "Express index field 'Missing', as defined in the export setup dialog box, does not exist.")]
		[InlineData("server", "Unable to connect to DocuShare.")]
		public void StartReleaseRefusesIncompleteSettings(string missing, string message)
		{
			using (Fixture fixture = new Fixture())
			{
				DocuShareSettings settings = fixture.Settings();
				switch (missing)
				{
					case "collection": settings.Repository = ""; break;
					case "collection id": settings.RepositoryId = ""; break;
					case "title": settings.DocumentName = ""; break;
					case "converter": settings.FileType = Guid.NewGuid(); break;
					case "server property": settings.IndexFieldMapping["no_such_property"] = "Number"; break;
					case "express field": settings.IndexFieldMapping["doc_number"] = "Missing"; break;
					case "server": settings.Url = new Uri(Path.Combine(fixture.Folder, "nowhere")).ToString(); break;
				}
				Assert.Equal(message, fixture.Refusal(settings, fixture.Batch(1)));
				// A refused release must store no Document item.
				Assert.Empty(fixture.Items("Document"));
			}
		}

		/// <summary>
		/// Demonstration mode allows up to 10 documents or 100 pages. Ten documents of 10 pages
		/// (100 pages) pass, while 11 documents, or one document of 101 pages, are refused.
		/// </summary>
		[Theory]
		[InlineData(10, 10, false)]
		[InlineData(11, 1, true)]
		[InlineData(1, 101, true)]
		public void DemonstrationModeLimitsTheBatch(int documents, int pages, bool refused)
		{
			using (Fixture fixture = new Fixture())
			{
				FolderJob job = fixture.Batch(documents, pages, false);
				ExportConnector connector = Fixture.Connector(fixture.Settings());
				try
				{
					connector.StartRelease(fixture.Exporters, job.IndexFields, Program.ReleaseData(job), new HostApplication());
					// The limit is only checked at StartBatch, after StartRelease has accepted the
					// settings.
					Exception e = Record.Exception(() => connector.StartBatch(job.Batch));
					Assert.Equal(refused, null != e);
					if (refused)
						Assert.StartsWith("You are currently running in demonstration mode, only batches containing up to 10 documents or a total of 100 images can be exported.", e.Message);
				}
				finally
				{
					// Ends the release as Failed even when an assertion above throws.
					connector.EndRelease(null, ReleaseResult.Failed);
				}
			}
		}

		#endregion
		#region Upload

		/// <summary>
		/// Connects as scanner to the fixture's server; each call makes a new DestDocuShare.
		/// </summary>
		private static DestDocuShare Open(Fixture fixture)
		{
			DestDocuShare server = new DestDocuShare();
			server.Open("", new Uri(fixture.Url), "scanner", "", "", true);
			return server;
		}

		/// <summary>
		/// Writes a small file with a .tif name and uploads it as a PatientRecord into the given
		/// collection, the Inbox by default, looking the type up from the server each time.
		/// </summary>
		private static void Upload(Fixture fixture, DestDocuShare server, string title, Dictionary<string, string> values, string dateFormat, string collection = "/Inbox", string collectionId = Fixture.InboxId)
		{
			string file = Path.Combine(fixture.Folder, "upload.tif");
			File.WriteAllText(file, "content");
			ContentType patient = server.GetTypes().Single(t => t.Id == "PatientRecord");
			server.UploadFile(file, patient, collection, collectionId, title, values, dateFormat);
		}

		/// <summary>
		/// Starts from values for the patient fields kept valid in every test, then sets or
		/// replaces the one field under test.
		/// </summary>
		private static Dictionary<string, string> Patient(string field, string value)
		{
			Dictionary<string, string> values = new Dictionary<string, string> { { "patient_id", "P1" }, { "patient_name", "Ann" }, { "birth_date", "1980-01-31" } };
			values[field] = value;
			return values;
		}

		/// <summary>
		/// Each case breaks one value against the PatientRecord schema and expects UploadFile's
		/// exact message. Menu values are split on commas, so the ward message shows " Oncology"
		/// with its leading space.
		/// </summary>
		[Theory]
		[InlineData("patient_id", "P123456789X", "Value length may not exceed 10: P123456789X")]
		[InlineData("visit_count", "many", "Invalid interger value for field Visits: many")]
		[InlineData("visit_count", "-1", "Value is too small -1")]
		[InlineData("visit_count", "1000", "Value is too large 1000")]
		[InlineData("weight_kg", "heavy", "Invalid float value for field Weight (kg): heavy")]
		[InlineData("ward", "Surgery, Oncology", "Invalid menu option:  Oncology")]
		[InlineData("birth_date", "1980-13-01", "Invalid date value for field Date of Birth: 1980-13-01 (1980-13-1)")]
		[InlineData("birth_date", "1980", "Invalid date.")]
		[InlineData("birth_date", "1980-01", "Unexpected date format.", "YYYY?MM")]
		[InlineData("patient_name", "", "File upload failed, error -400.")]
		public void UploadRefusesInvalidValues(string field, string value, string message, string dateFormat = "YYYY?MM?DD")
		{
			using (Fixture fixture = new Fixture())
			{
				DestDocuShare server = Open(fixture);
				Assert.Equal(message, Assert.Throws<Exception>(() => Upload(fixture, server, "Doc", Patient(field, value), dateFormat)).Message);
			}
		}

		[Fact]
		public void UploadStoresCheckedValues()
		{
			using (Fixture fixture = new Fixture())
			{
				// The expected values show how they are stored: ward's two options become their
				// indexes 0,2, Yes becomes true, only the last part of the path is kept as the
				// title, the mimetype follows the .tif name, and the empty record_url is not
				// stored.
				Dictionary<string, string> values = Patient("ward", "Surgery, Radiology");
				values["insured"] = "Yes";
				values["visit_count"] = "999";
				values["weight_kg"] = "72";
				values["author"] = "Dr. Who";
				values["record_url"] = "";
				Upload(fixture, Open(fixture), "Records\\2024/Ann", values, "YYYY?MM?DD");
				Dictionary<string, string> stored = fixture.Items("PatientRecord").Single();
				Assert.Equal(new[] { "Ann", "P1", "1980-01-31", "0,2", "true", "999", "72", "Dr. Who", "image/tiff" },
					new[] { stored["title"], stored["patient_id"], stored["birth_date"], stored["ward"], stored["insured"], stored["visit_count"], stored["weight_kg"], stored["author"], stored["mimetype"] });
				Assert.False(stored.ContainsKey("record_url"));

				// Where the schema sets no maximum, a larger value is taken.
				string schemas = Path.Combine(fixture.Store, "schemas.xml");
				// Removes the maximum of 999 from the stored schema; the next upload opens a new
				// connection after the edit.
				File.WriteAllText(schemas, File.ReadAllText(schemas).Replace("<maximum>999</maximum>", ""));
				values["visit_count"] = "1000";
				Upload(fixture, Open(fixture), "Bob", values, "YYYY?MM?DD");
				Assert.Equal("1000", fixture.Items("PatientRecord")[1]["visit_count"]);
			}
		}

		[Fact]
		public void LoadTypesAcceptsFileClassesAndTheirUsableProperties()
		{
			using (Fixture fixture = new Fixture())
			{
				List<ContentType> types = Open(fixture).GetTypes();
				// Only Document and PatientRecord are returned; PatientRecord's standard
				// properties come before its custom ones.
				Assert.Equal(new[] { "Document", "PatientRecord" }, types.Select(t => t.Id));
				List<IndexField> fields = types[1].IndexFields;
				Assert.Equal(new[] { "author", "description", "keywords", "summary", "patient_id", "patient_name", "birth_date", "notes", "record_url", "insured", "visit_count", "weight_kg", "ward", "contact_email" }, fields.Select(f => f.Id));
				IndexField author = fields[0], visits = fields[10], ward = fields[12];
				Assert.Equal(new object[] { false, IndexField.PropertyType.String, 255 }, new object[] { author.Custom, author.PropType, author.Length });
				// visit_count keeps the schema range 0 to 999, which the upload tests rely on.
				Assert.Equal(new object[] { true, IndexField.PropertyType.Integer, 0, 999 }, new object[] { visits.Custom, visits.PropType, visits.Minimum, visits.Maximum });
				Assert.Equal(new object[] { IndexField.PropertyType.Menu, true, 4, "Surgery,Cardiology,Radiology,Pediatrics" }, new object[] { ward.PropType, ward.MultiValued, ward.Length, string.Join(",", ward.MenuOptions) });
				// fields[4] is patient_id, which is marked required.
				Assert.True(fields[4].Required);
			}
		}

		[Fact]
		public void UploadReusesAndCreatesCollections()
		{
			using (Fixture fixture = new Fixture())
			{
				DestDocuShare server = Open(fixture);
				Upload(fixture, server, "A/B/One", Patient("notes", "1"), "YYYY?MM?DD");
				Upload(fixture, server, "A/B/Two", Patient("notes", "2"), "YYYY?MM?DD");
				// The same directory in another collection is another collection.
				Upload(fixture, server, "A/B/Four", Patient("notes", "4"), "YYYY?MM?DD", "/Inbox/A", "Collection-2");
				// A new connection still finds A under the Inbox and reuses it, adding only C.
				Upload(fixture, Open(fixture), "A/C/Three", Patient("notes", "3"), "YYYY?MM?DD");
				List<Dictionary<string, string>> collections = fixture.Items("Collection");
				// The expected ids fit one counter shared by collections and documents: Inbox 1, A
				// 2, B 3, One and Two 4 and 5, the second A 6, its B 7, Four 8, C 9. One and Two
				// thus share B.
				Assert.Equal(new[] { "Inbox/Server", "A/Collection-1", "B/Collection-2", "A/Collection-2", "B/Collection-6", "C/Collection-2" }, collections.Select(c => c["title"] + "/" + c["parent"]));
				Assert.Equal(new[] { "Collection-3", "Collection-3", "Collection-7", "Collection-9" }, fixture.Items("PatientRecord").Select(d => d["parent"]));
			}
		}

		#endregion
	}
}
