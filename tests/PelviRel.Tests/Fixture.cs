using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ExpressHost;
using Kofax.Eclipse.Base;
using PelviRel.DocuShare;
using Xunit;

// The connector keeps static state (temp directory, licence settings, title options), and the
// dialogs share one display: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PelviRel.Tests
{
	/// <summary>
	/// A DocuShare stand-in store made from the shipped schemas, batch folders as the example host
	/// reads them, and the settings of an export into the store.
	/// </summary>
	internal sealed class Fixture : IDisposable
	{
		internal readonly string Folder = Path.Combine(Path.GetTempPath(), "PelviRel.Tests", Guid.NewGuid().ToString("N"));
		internal readonly string Store;
		internal readonly IList<IExporter> Exporters = new List<IExporter> { new TiffConverter() };
		/// <summary>The handle of the sample store's collection Inbox.</summary>
		internal const string InboxId = "Collection-1";

		/// <summary>A copy of the sample store, and the application profile the connector reads.</summary>
		internal Fixture()
		{
			Store = Path.Combine(Folder, "store");
			Directory.CreateDirectory(Store);
			foreach (string file in Directory.GetFiles("store"))
				File.Copy(file, Path.Combine(Store, Path.GetFileName(file)));
			Program.WriteAppProfile();
		}

		internal string Url { get { return new Uri(Store).ToString(); } }

		/// <summary>A batch folder: each document has its pages and index.txt lines.</summary>
		internal FolderJob Batch(int documents, int pages = 1, bool images = true)
		{
			string batch = Path.Combine(Folder, "Batch001");
			for (int d = 1; d <= documents; d++)
			{
				string document = Path.Combine(batch, "Doc" + d.ToString("D3"));
				Directory.CreateDirectory(document);
				File.WriteAllText(Path.Combine(document, "index.txt"), "Number=N-" + d + "\nCategory=Letter\nReceived=2024-03-0" + d);
				for (int p = 1; p <= pages; p++)
				{
					string page = Path.Combine(document, "Page" + p.ToString("D3") + ".png");
					if (!images)
					{
						File.WriteAllText(page, "");
						continue;
					}
					using (Bitmap image = new Bitmap(200, 100))
					{
						using (Graphics g = Graphics.FromImage(image))
							g.Clear(Color.White);
						image.Save(page, ImageFormat.Png);
					}
				}
			}
			return FolderJob.Load(batch);
		}

		internal static Dictionary<string, string> ReleaseData(FolderJob job)
		{
			return new Dictionary<string, string> { { "CurrentBatchName", job.Batch.Name } };
		}

		/// <summary>A content type as the server describes it.</summary>
		internal ContentType Type(string id)
		{
			DestDocuShare server = new DestDocuShare();
			server.Open("", new Uri(Url), "scanner", "", "", true);
			return server.GetTypes().Single(t => t.Id == id);
		}

		/// <summary>Settings of an export of Document objects into the store's Inbox.</summary>
		internal DocuShareSettings Settings()
		{
			DocuShareSettings settings = DocuShareSettings.Deserialize(ExportConnector.StringId, new MemoryStream());
			settings.Url = Url;
			settings.UserName = "scanner";
			settings.Repository = "/Inbox";
			settings.RepositoryId = InboxId;
			settings.ExportContentType = Type("Document");
			settings.IndexFieldMapping = new Dictionary<string, string> { { "doc_number", "Number" }, { "doc_category", "Category" }, { "doc_received", "Received" } };
			settings.DateFormat = "YYYY?MM?DD";
			return settings;
		}

		internal static MemoryStream Serialize(DocuShareSettings settings)
		{
			MemoryStream stream = new MemoryStream();
			settings.Serialize(ExportConnector.StringId, stream);
			stream.Position = 0;
			return stream;
		}

		internal static DocuShareSettings Read(ExportConnector connector)
		{
			MemoryStream stream = new MemoryStream();
			connector.SerializeSettings(stream);
			stream.Position = 0;
			return DocuShareSettings.Deserialize(ExportConnector.StringId, stream);
		}

		internal static ExportConnector Connector(DocuShareSettings settings)
		{
			ExportConnector connector = new ExportConnector();
			connector.DeserializeSettings(Serialize(settings));
			return connector;
		}

		/// <summary>The host's release of a whole batch; a failure ends the release as failed and is thrown.</summary>
		internal void Export(ExportConnector connector, FolderJob job)
		{
			try
			{
				connector.StartRelease(Exporters, job.IndexFields, ReleaseData(job), new HostApplication());
				connector.StartBatch(job.Batch);
				for (int d = 1; d <= job.Batch.DocumentCount; d++)
					connector.Release(job.Batch.GetDocument(d));
				connector.EndBatch(job.Batch, null, ReleaseResult.Successful);
			}
			catch (Exception)
			{
				connector.EndRelease(null, ReleaseResult.Failed);
				throw;
			}
			connector.EndRelease(null, ReleaseResult.Successful);
		}

		/// <summary>The message of a failed export.</summary>
		internal string Refusal(DocuShareSettings settings, FolderJob job)
		{
			return Assert.Throws<Exception>(() => Export(Connector(settings), job)).Message;
		}

		/// <summary>The stored items of a class, each its properties by key.</summary>
		internal List<Dictionary<string, string>> Items(string itemClass)
		{
			return Directory.GetFiles(Store, itemClass + "-*.properties").OrderBy(f => f.Length).ThenBy(f => f)
				.Select(f => File.ReadAllLines(f).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1)))
				.ToList();
		}

		public void Dispose()
		{
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>
	/// Drives the modal windows that the code under test shows: each step runs on the newest open
	/// window until it returns true.
	/// </summary>
	internal static class Ui
	{
		internal static void Run(Action run, params Func<Form, bool>[] steps)
		{
			Queue<Func<Form, bool>> queue = new Queue<Func<Form, bool>>(steps);
			bool busy = false;
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += (sender, e) =>
				{
					Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
					if (busy || null == form || 0 == queue.Count)
						return;
					busy = true;
					if (queue.Peek()(form))
						queue.Dequeue();
					busy = false;
				};
				timer.Start();
				run();
			}
			Assert.Empty(queue);
		}

		/// <summary>A step that waits for a window of type T.</summary>
		internal static Func<Form, bool> On<T>(Func<T, bool> step) where T : Form
		{
			return form => form is T && step((T)form);
		}

		internal static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true).Single();
		}

		/// <summary>Clicks a button by name or text once the current step has returned.</summary>
		internal static bool Click(Form form, string nameOrText)
		{
			Button button = form.Controls.Find(nameOrText, true).OfType<Button>().FirstOrDefault() ?? All(form).OfType<Button>().First(b => b.Text.Replace("&", "") == nameOrText);
			form.BeginInvoke(new Action(button.PerformClick));
			return true;
		}

		/// <summary>The text of a message box's labels.</summary>
		internal static string Text(Form form)
		{
			return string.Join(" ", All(form).OfType<Label>().Select(l => l.Text));
		}

		private static IEnumerable<Control> All(Control control)
		{
			foreach (Control child in control.Controls)
			{
				yield return child;
				foreach (Control grandChild in All(child))
					yield return grandChild;
			}
		}
	}
}
