/*
 * Drives the setup dialog as a user would, checking what it stores, what it shows and which
 * messages it raises. Each test calls connector.Setup through Setup and passes steps, one for each
 * window the user would meet in turn. A step returns false while its window is not yet ready for
 * it, as when Connected sees OK still disabled or the folder tree is still empty. Settings kept by
 * OK are read back with Fixture.Read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ExpressHost;
using GALRANIA.Common;
using PelviRel.Dialog;
using PelviRel.DocuShare;
using Xunit;

namespace PelviRel.Tests
{
	/// <summary>
	/// The setup dialog, driven as a user would under Xvfb.
	/// </summary>
	public class SetupTests
	{
		/// <summary>
		/// Opens setup for a new one-document batch from the fixture.
		/// </summary>
		private static void Setup(Fixture fixture, ExportConnector connector, params Ui.Step[] steps)
		{
			FolderJob job = fixture.Batch(1);
			Ui.Run(() => connector.Setup(fixture.Exporters, job, Program.ReleaseData(job), new HostApplication()), steps);
		}

		/// <summary>A connector as the host makes it, with no stored settings.</summary>
		private static ExportConnector NewConnector()
		{
			ExportConnector connector = new ExportConnector();
			// An empty stream leaves the connector with default settings.
			connector.DeserializeSettings(new System.IO.MemoryStream());
			return connector;
		}

		private static bool Connect(SetupDialog dialog, Fixture fixture)
		{
			dialog.Url = fixture.Url;
			dialog.UserName = "scanner";
			// The step's result is the result of pressing Connect.
			return Ui.Click(dialog, "btnConnect");
		}

		private static bool Connected(SetupDialog dialog)
		{
			// OK becomes enabled once the dialog has connected, so the steps use it as their
			// readiness check.
			return Ui.Find<SimpleButton>(dialog, "btnOK").Enabled;
		}

		/// <summary>
		/// Selects the content type by its display text, then maps doc_number to the given express
		/// field in the mapping tree's second column.
		/// </summary>
		private static void Pick(SetupDialog dialog, string type, string field)
		{
			ComboBoxEdit types = Ui.Find<ComboBoxEdit>(dialog, "lstContentType");
			types.SelectedItem = types.Properties.Items.Cast<object>().Single(t => t.ToString() == type);
			TreeList mapping = Ui.Find<TreeList>(dialog, "lstMapping");
			foreach (TreeListNode node in mapping.Nodes)
				if ("doc_number" == ((IndexField)node.GetValue(mapping.Columns[0])).Id)
					node.SetValue(mapping.Columns[1], field);
		}

		[Fact]
		public void SetupConnectsBrowsesMapsAndKeepsTheSettingsOnOk()
		{
			using (Fixture fixture = new Fixture())
			{
				ExportConnector connector = NewConnector();
				string sample = null;
				Setup(fixture, connector,
					Ui.On<SetupDialog>(d => Connect(d, fixture)),
					Ui.On<SetupDialog>(d => Connected(d) && Ui.Click(d, "btnRepository")),
					Ui.On<BrowseFolderDialog>(d =>
					{
						TreeList folders = Ui.Find<TreeList>(d, "lstFolders");
						// The browse tree fills after the dialog opens, so the step waits until
						// the first node has a child and then picks that child.
						if (0 == folders.Nodes.Count || 0 == folders.Nodes.First().Nodes.Count)
							return false;
						folders.FocusedNode = folders.Nodes.First().Nodes.First();
						return Ui.Click(d, "btnOK");
					}),
					Ui.On<SetupDialog>(d =>
					{
						Pick(d, "Document", "Number");
						d.DateFormat = "YYYY?MM?DD";
						// The sample is the default template evaluated for the fixture's batch,
						// here document 12345.
						sample = Ui.Find<LabelControl>(d, "txtSampleDocumentName").Text;
						return Ui.Click(d, "btnOK");
					}));

				DocuShareSettings settings = Fixture.Read(connector);
				Assert.Equal("Batch001/00012345", sample);
				// The unmapped doc_category is stored as an empty string.
				Assert.Equal(new object[] { fixture.Url, "scanner", true, "//Inbox", Fixture.InboxId, "Document", "Number", "", "YYYY?MM?DD" },
					new object[] { settings.Url, settings.UserName, settings.Connected, settings.Repository, settings.RepositoryId, settings.ExportContentType.Id, settings.IndexFieldMapping["doc_number"], settings.IndexFieldMapping["doc_category"], settings.DateFormat });

				// The next setup connects on its own; Cancel keeps the settings.
				Setup(fixture, connector, Ui.On<SetupDialog>(d =>
				{
					if (!Connected(d))
						return false;
					// The URL changes before Cancel, so the assertion below shows Cancel keeps the
					// earlier URL.
					d.Url = "file:///elsewhere";
					return Ui.Click(d, "btnCancel");
				}));
				Assert.Equal(fixture.Url, Fixture.Read(connector).Url);
			}
		}

		[Fact]
		public void SetupRunsInDemonstrationModeAndOpensTheActivation()
		{
			using (Fixture fixture = new Fixture())
			{
				string caption = null;
				Setup(fixture, NewConnector(),
					Ui.On<SetupDialog>(d => { caption = d.Text; return Ui.Click(d, "btnActivate"); }),
					Ui.On<CB.ActivationDialog>(d => Ui.Click(d, "Close")),
					Ui.On<SetupDialog>(d => Ui.Click(d, "btnCancel")));
				Assert.Equal("Export to DocuShare - 4.0.0.0 - Setup - Demonstration mode", caption);
			}
		}

		[Fact]
		public void OkChecksEveryField()
		{
			using (Fixture fixture = new Fixture())
			{
				List<string> messages = new List<string>();
				// Records each message box's text in order and closes it, so the dialog stays open
				// for the next change.
				Ui.Step answer = Ui.On<XtraMessageBoxForm>(m => { messages.Add(Ui.Text(m)); return Ui.Click(m, "OK"); });
				// Applies a change to the dialog, then presses OK.
				Func<Action<SetupDialog>, Ui.Step> ok = change => Ui.On<SetupDialog>(d => { change(d); return Ui.Click(d, "btnOK"); });
				// Each OK here fails one check in turn: no collection, an unknown title tag, no
				// content type, a missing express field, an unmapped required property, and three
				// bad date formats.
				Setup(fixture, NewConnector(),
					Ui.On<SetupDialog>(d => Connect(d, fixture)),
					Ui.On<SetupDialog>(d => Connected(d) && Ui.Click(d, "btnOK")), answer,
					ok(d => { d.Repository = "/Inbox"; Ui.Find<TextEdit>(d, "txtDocumentName").Text = "{Unknown}"; }), answer,
					ok(d => Ui.Find<TextEdit>(d, "txtDocumentName").Text = "{Batch Name}/{Document Number}"), answer,
					ok(d => { Pick(d, "Document", "Missing"); }), answer,
					ok(d => { Pick(d, "Document", ""); }), answer,
					ok(d => { Pick(d, "Document", "Number"); d.DateFormat = "DD/MM/YYYY"; }), answer,
					ok(d => d.DateFormat = "DDMMDD"), answer,
					ok(d => d.DateFormat = "YYYY?DD"), answer,
					Ui.On<SetupDialog>(d => Ui.Click(d, "btnCancel")));
				// A stored file type that no exporter offers leaves none selected.
				DocuShareSettings unknown = fixture.Settings();
				// A file type that no exporter offers leaves none selected, so the dialog cannot
				// pass the file type check.
				unknown.FileType = Guid.NewGuid();
				Setup(fixture, Fixture.Connector(unknown),
					Ui.On<SetupDialog>(d => Connect(d, fixture)),
					Ui.On<SetupDialog>(d => Connected(d) && Ui.Click(d, "btnOK")), answer,
					Ui.On<SetupDialog>(d => Ui.Click(d, "btnCancel")));
				Assert.Equal(new[]
				{
					"Please Browse to select a collection.",
					"Invalid Document title.",
					"Please select the object type.",
					"Express index field 'Missing' does not exist.",
					"Property 'Document Number' is required and must be mapped.",
					"Unexpected date format: invalid character: /MM/YYYY.",
					"Unexpected date format: the day is defined twice.",
					"Unexpected date format: missing the month.",
					"Please select the file type."
				}, messages);
			}
		}

		/// <summary>
		/// Flattens the menu, replacing each submenu with its own entries recursively, so only leaf
		/// items are yielded.
		/// </summary>
		private static IEnumerable<BarItem> Entries(IEnumerable<BarItemLink> links)
		{
			foreach (BarItemLink link in links)
				foreach (BarItem item in link.Item is BarSubItem ? Entries(((BarSubItem)link.Item).ItemLinks) : new[] { link.Item })
					yield return item;
		}

		[Fact]
		public void MenusInsertTheTagsAndTheDateFormats()
		{
			System.ComponentModel.Container components = new System.ComponentModel.Container();
			BarManager manager = new BarManager(components);
			PopupMenu titleMenu = new PopupMenu(components) { Manager = manager }, dateMenu = new PopupMenu(components) { Manager = manager };
			EvaluateDocumentName title = EvaluateDocumentName.Instance;
			title.UpdateMenu(titleMenu, delegate { }, new List<string> { "Customer", "Amount" });
			EvaluateDateFormat.Instance.UpdateMenu(dateMenu, delegate { });
			// The top-level title menu holds the tags, with the index names placed in the Index
			// Values submenu.
			Assert.Equal(new[] { "Batch Name", "Document Number", "Document Number (8 digits)", "Page Count", "Export Start", "Date/Time", "Index Values", "Collection Separator (/)" }, titleMenu.ItemLinks.Select(l => l.Item.Caption));
			BarSubItem indexValues = (BarSubItem)titleMenu.ItemLinks.Single(l => "Index Values" == l.Item.Caption).Item;
			Assert.Equal(new[] { "Customer", "Amount" }, indexValues.ItemLinks.Select(l => l.Item.Caption));

			TextEdit text = new TextEdit { Text = "Scan " };
			// With the caret after the 5 characters of "Scan ", the inserted tag is appended.
			text.SelectionStart = 5;
			EvaluateText.UpdateText(text, indexValues.ItemLinks.Last().Item);
			Assert.Equal("Scan {Amount}", text.Text);
			// Amount, the second name, normalizes to IndexValue2, and the literal is quoted.
			Assert.Equal("\"Scan \"<IndexValue2>", title.Normalize(text.Text));

			// A title built from every entry is kept (OK), reopened and kept again.
			foreach (BarItem entry in Entries(titleMenu.ItemLinks))
				EvaluateText.UpdateText(text, entry);
			// The title built from every leaf entry must come back unchanged after Localize and
			// Normalize.
			string kept = title.Normalize(text.Text);
			Assert.Equal(kept, title.Normalize(title.Localize(kept)));

			// The date format is built from its pieces.
			BarItem[] dates = dateMenu.ItemLinks.Select(l => l.Item).ToArray();
			Assert.Equal(new[] { "Day (DD)", "Month (MM)", "Year (YYYY)", "Any Character (?)", "Clear" }, dates.Select(i => i.Caption));
			// The indexes give Clear, Year, Any, Month, Any, Day, building YYYY?MM?DD from an
			// empty field.
			foreach (int piece in new[] { 4, 2, 3, 1, 3, 0 })
				EvaluateText.UpdateText(text, dates[piece]);
			Assert.Equal("YYYY?MM?DD", text.Text);
		}
	}
}
