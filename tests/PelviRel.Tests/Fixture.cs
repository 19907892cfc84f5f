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
		internal readonly List<IExporter> Exporters = new List<IExporter> { new TiffConverter() };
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

		/// <summary>The example host's release of a whole batch: the failure it reports, or null.</summary>
		private string Release(ExportConnector connector, FolderJob job)
		{
			TextWriter output = Console.Out, error = Console.Error;
			StringWriter report = new StringWriter();
			Console.SetOut(TextWriter.Null);
			Console.SetError(report);
			try
			{
				int exitCode = Program.Release(connector, Exporters, job, Program.ReleaseData(job), new HostApplication());
				return 0 == exitCode ? null : report.ToString().Trim().Replace("Export failed: ", "");
			}
			finally
			{
				Console.SetOut(output);
				Console.SetError(error);
			}
		}

		internal void Export(ExportConnector connector, FolderJob job)
		{
			Assert.Null(Release(connector, job));
		}

		/// <summary>The message of a failed export.</summary>
		internal string Refusal(DocuShareSettings settings, FolderJob job)
		{
			string failure = Release(Connector(settings), job);
			Assert.NotNull(failure);
			return failure;
		}

		/// <summary>The stored items of a class, each its properties by key, in the order they were made.</summary>
		internal List<Dictionary<string, string>> Items(string itemClass)
		{
			Interop.DSServerMap.Store store = new Interop.DSServerMap.Store(Store);
			return store.Handles().Where(h => h.StartsWith(itemClass + "-"))
				.Select(h => store.Read(h).ToDictionary(p => p.Key, p => p.Value))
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
		/// <summary>How long a step may wait for its window before the windows are closed and the test fails.</summary>
		private static readonly TimeSpan TimeOut = TimeSpan.FromSeconds(30);

		/// <summary>A step on a window of a type, named for the failure message.</summary>
		internal sealed class Step
		{
			internal string Window;
			internal Func<Form, bool> Act;
		}

		internal static void Run(Action run, params Step[] steps)
		{
			Queue<Step> queue = new Queue<Step>(steps);
			bool busy = false, timedOut = false;
			DateTime waitStart = DateTime.Now;
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += (sender, e) =>
				{
					Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
					if (busy || null == form)
						return;
					busy = true;
					if (DateTime.Now - waitStart > TimeOut)
					{
						// Closing every window that shows up lets the code under test return.
						timedOut = true;
						form.Close();
					}
					else if (0 < queue.Count && queue.Peek().Act(form))
					{
						queue.Dequeue();
						waitStart = DateTime.Now;
					}
					busy = false;
				};
				timer.Start();
				run();
			}
			if (0 < queue.Count)
				Assert.Fail("Waited in vain for the window " + queue.Peek().Window);
			Assert.False(timedOut, "A window stayed open after the last step.");
		}

		/// <summary>A step that waits for a window of type T.</summary>
		internal static Step On<T>(Func<T, bool> step) where T : Form
		{
			return new Step { Window = typeof(T).Name, Act = form => form is T && step((T)form) };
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
