/*
 * Tests ExportConnector through the calls the host makes: its identity and modes, the settings
 * round trip, a full batch export, logging after a confirmation dialog, closing the session in
 * CustomizeSettings, product information and refusing unsupported calls. Each test that touches
 * the store builds a Fixture, which copies the sample store into a fresh temp folder and deletes
 * it on dispose, so no test sees another's items. Exports run through the example host's
 * Program.Release, and results are checked by reading the stored items' properties back in handle
 * order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using ExpressHost;
using GALRANIA.Common;
using Kofax.Eclipse.Base;
using PelviRel.DocuShare;
using Xunit;

namespace PelviRel.Tests
{
	/// <summary>
	/// One test a job, through ExportConnector as the host calls it.
	/// </summary>
	public class JobTests
	{
		[Fact]
		public void IdentifiesTheConnector()
		{
			ExportConnector connector = new ExportConnector();
			Assert.Equal(new Guid("6F1C2B7E-4D38-4A5B-9E0F-3C8D7A21B654"), connector.Id);
			Assert.Equal("DocuShare", connector.Name);
			Assert.Equal("Export to DocuShare", connector.Description);
			Assert.Equal(ReleaseMode.MultiPage, connector.WorkingMode);
			Assert.True(connector.IsSupported(ReleaseMode.MultiPage));
			Assert.False(connector.IsSupported(ReleaseMode.SinglePage));
		}

		[Fact]
		public void KeepsTheSettings()
		{
			using (Fixture fixture = new Fixture())
			{
				DocuShareSettings settings = fixture.Settings();
				settings.Password = "secret";
				settings.Log = true;
				MemoryStream stream = new MemoryStream();
				Fixture.Connector(settings).SerializeSettings(stream);
				// The serialized stream must begin with an Int32 that reads 3.
				Assert.Equal(3, BitConverter.ToInt32(stream.ToArray(), 0));

				ExportConnector connector = new ExportConnector();
				connector.DeserializeSettings(new MemoryStream(stream.ToArray()));
				DocuShareSettings read = Fixture.Read(connector);
				// Fixture.Settings never sets Domain, yet it comes back as "DocuShare".
				Assert.Equal(new object[] { settings.Url, settings.UserName, "secret", "DocuShare", true, settings.FileType, "/Inbox", Fixture.InboxId, settings.DocumentName, "Document", 8, "YYYY?MM?DD" },
					new object[] { read.Url, read.UserName, read.Password, read.Domain, read.Log, read.FileType, read.Repository, read.RepositoryId, read.DocumentName, read.ExportContentType.Id, read.ExportContentType.IndexFields.Count, read.DateFormat });
				Assert.Equal(settings.IndexFieldMapping, read.IndexFieldMapping);
			}
		}

		[Fact]
		public void ExportsABatchInDemonstrationMode()
		{
			using (Fixture fixture = new Fixture())
			{
				fixture.Export(Fixture.Connector(fixture.Settings()), fixture.Batch(3));

				Dictionary<string, string> collection = fixture.Items("Collection")[1];
				Assert.Equal(new[] { "Batch001", Fixture.InboxId }, new[] { collection["title"], collection["parent"] });
				List<Dictionary<string, string>> documents = fixture.Items("Document");
				Assert.Equal(new[] { "00000001", "00000002", "00000003" }, documents.Select(d => d["title"]));
				Assert.Equal(new[] { "N-1", "N-2", "N-3" }, documents.Select(d => d["doc_number"]));
				// index.txt gives document 2 the value 2024-03-02, which is stored unchanged under
				// the YYYY?MM?DD date format.
				Assert.Equal("2024-03-02", documents[1]["doc_received"]);
				// The index value Letter is stored as 1.
				Assert.Equal("1", documents[0]["doc_category"]);
				// The only exporter is the fixture's TiffConverter, so content is stored as
				// image/tiff.
				Assert.Equal("image/tiff", documents[0]["mimetype"]);
				Assert.All(documents, d => Assert.Equal("Collection-2", d["parent"]));
				// The demonstration stamp is a red band across the middle of each page.
				using (Image page = Image.FromFile(Directory.GetFiles(fixture.Store, "Document-*").First(f => !f.EndsWith(".properties"))))
					Assert.Equal(Color.Red.ToArgb(), ((Bitmap)page).GetPixel(5, 50).ToArgb());
				// The export temp directory must be gone once the release ends.
				Assert.False(Directory.Exists(Utilities.GetSpecialName(Utilities.SpecialName.ExportTempDirectory, ExportConnector.StringId)));
			}
		}

		[Fact]
		public void LogsTheCommunicationAfterConfirmation()
		{
			using (Fixture fixture = new Fixture())
			{
				string logDirectory = Utilities.GetSpecialName(Utilities.SpecialName.ExportLogDirectory, ExportConnector.StringId);
				Utilities.DeleteDirectory(logDirectory);
				DocuShareSettings settings = fixture.Settings();
				settings.Log = true;
				FolderJob job = fixture.Batch(1);

				string question = null;
				// Answering No to the message box makes the release fail with the cancellation
				// message; the box text is kept to check that it names the log directory.
				Ui.Run(() => Assert.Equal("Export cancelled by user.", fixture.Refusal(settings, job)), Ui.On<SupraMessageBox>(m => { question = Ui.Text(m); return Ui.Click(m, "No"); }));
				Assert.Contains(logDirectory, question);
				Assert.False(Directory.Exists(logDirectory));

				Ui.Run(() => fixture.Export(Fixture.Connector(settings), job), Ui.On<SupraMessageBox>(m => Ui.Click(m, "Yes")));
				// Each field update is logged to its own file, here the type and then the value.
				Assert.Equal(new[] { "String", "N-1" }, File.ReadAllLines(Path.Combine(logDirectory, "Update_Field_doc_number.log")));
				Assert.Equal("0", File.ReadAllText(Path.Combine(logDirectory, "GetFolder_Folders.log")).Trim());
			}
		}

		[Fact]
		public void CustomizeSettingsClosesTheSessionAndTheNextReleaseExports()
		{
			using (Fixture fixture = new Fixture())
			{
				FolderJob job = fixture.Batch(1);
				ExportConnector connector = Fixture.Connector(fixture.Settings());
				// The private m_DocuShare field is read by reflection so the connection state can
				// be watched.
				IDestination destination = (IDestination)typeof(ExportConnector).GetField("m_DocuShare", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(connector);
				connector.StartRelease(fixture.Exporters, job.IndexFields, Program.ReleaseData(job), new HostApplication());
				Assert.True(destination.Connected);
				connector.CustomizeSettings(fixture.Exporters, job, new HostApplication());
				Assert.False(destination.Connected);
				// Ending the interrupted release as Failed lets the same connector run a full
				// export next.
				connector.EndRelease(null, ReleaseResult.Failed);

				fixture.Export(connector, job);
				// Exactly one document is stored, so the reused connector reconnects and exports
				// normally.
				Assert.Single(fixture.Items("Document"));
			}
		}

		[Fact]
		public void ReportsProductInformation()
		{
			ExportConnector connector = new ExportConnector();
			IDictionary<string, string[]> infos = connector.ProductInfos(new Dictionary<string, string[]>());
			Assert.Equal(new[] { "0", connector.Id.ToString(), "DocuShare", "DocuShare", "4.0.0.0", "Kofax Express,Export Connectors", "Kofax Express,3.2" }, infos["GALRANIA.Id"]);
			// Three binaries are listed, and CB_ProductInfo.dll is marked for deletion with the
			// last connector.
			Assert.Equal(3, infos["GALRANIA.Exp.Bin"].Length);
			Assert.Equal(new[] { "CB_ProductInfo.dll" }, infos["GALRANIA.Exp.Bin.DelIfLast"]);
		}

		[Fact]
		public void RefusesWrongCalls()
		{
			ExportConnector connector = new ExportConnector();
			string singlePage = "Multipage connector is called like a single-page one: DocuShare";
			// The connector runs in multipage mode only, so each page-level call throws a message
			// naming the connector.
			Assert.Equal(singlePage, Assert.Throws<Exception>(() => connector.StartDocument(null)).Message);
			Assert.Equal(singlePage, Assert.Throws<Exception>(() => connector.Release((IPage)null)).Message);
			Assert.Equal(singlePage, Assert.Throws<Exception>(() => connector.EndDocument(null, null, ReleaseResult.Successful)).Message);
			// Version 1 Setup and StartRelease throw; the host must use the overloads that take
			// job or licence data.
			Assert.Equal("Obsolete method is called: Setup() v1.0", Assert.Throws<Exception>(() => connector.Setup(null, (IIndexField[])null, null)).Message);
			Assert.Equal("Obsolete method is called: StartRelease() v1.0", Assert.Throws<Exception>(() => connector.StartRelease(null, (IIndexField[])null, null)).Message);
		}
	}
}
