// Example host that stands in for Kofax Express: creates the DocuShare connector and runs its setup or release.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Kofax.Eclipse.Base;

namespace ExpressHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // Only three arguments starting with setup or release, or the single argument info,
            // are accepted. Any other use prints the usage and exits with 2.
            bool batch = args.Length == 3 && (args[0] == "setup" || args[0] == "release");
            if (!batch && !(args.Length == 1 && args[0] == "info"))
            {
                Console.Error.WriteLine("Usage: ExpressHost setup SETTINGS BATCH | release SETTINGS BATCH | info");
                return 2;
            }
            // Runs before the connector is created, so the profile file exists for every mode. An
            // existing profile is left as it is.
            WriteAppProfile();

            PelviRel.ExportConnector connector = new PelviRel.ExportConnector();
            if (!batch)
            {
                // An empty stream gives the connector its default settings, so info needs no
                // settings file.
                connector.DeserializeSettings(new MemoryStream());
                Console.WriteLine("Id: " + connector.Id);
                Console.WriteLine("Name: " + connector.Name);
                Console.WriteLine("Description: " + connector.Description);
                Console.WriteLine("WorkingMode: " + connector.WorkingMode);
                foreach (KeyValuePair<string, string[]> info in connector.ProductInfos(new Dictionary<string, string[]>()))
                    Console.WriteLine(info.Key + ": " + string.Join(", ", info.Value));
                return 0;
            }
            Application.EnableVisualStyles();

            // A missing settings file reads as an empty stream, so a first setup starts from
            // defaults and release can also run on defaults.
            using (Stream input = File.Exists(args[1]) ? (Stream)File.OpenRead(args[1]) : new MemoryStream())
                connector.DeserializeSettings(input);
            FolderJob job = FolderJob.Load(args[2]);
            // TIFF is the only file type offered to the connector.
            List<IExporter> exporters = new List<IExporter> { new TiffConverter() };
            Dictionary<string, string> releaseData = ReleaseData(job);
            IApplication licenseData = new HostApplication();
            // Release returns its own exit code and never writes settings. Only setup saves,
            // creating or overwriting args[1] after Setup returns.
            if (args[0] == "release")
                return Release(connector, exporters, job, releaseData, licenseData);

            connector.Setup(exporters, job, releaseData, licenseData);
            using (Stream output = File.Create(args[1]))
                connector.SerializeSettings(output);
            return 0;
        }

        /// <summary>The host's release data of a batch.</summary>
        public static Dictionary<string, string> ReleaseData(FolderJob job)
        {
            // Document and page numbers stay at "1"; Release does not advance them.
            return new Dictionary<string, string>
            {
                { "CurrentBatchName", job.Batch.Name }, { "CurrentDocumentNumber", "1" }, { "CurrentPageNumber", "1" }
            };
        }

        /// <summary>Releases the whole batch: 0 on success; on a failure, 1 with the message on the error output.</summary>
        public static int Release(PelviRel.ExportConnector connector, List<IExporter> exporters, FolderJob job,
            Dictionary<string, string> releaseData, IApplication licenseData)
        {
            IBatch batch = job.Batch;
            object releaseHandle = null, batchHandle = null;
            // Records how far the successful ending got, so the catch never ends anything twice.
            // If EndBatch throws, ended is 1 and only EndRelease(Failed) runs. If EndRelease
            // throws, ended is 2 and neither runs again.
            int ended = 0; // 1: batch ended, 2: release ended too
            try
            {
                // If this throws, both handles are still null, and the catch passes those nulls to
                // EndBatch and EndRelease.
                releaseHandle = connector.StartRelease(exporters, job.IndexFields, releaseData, licenseData);
                batchHandle = connector.StartBatch(batch);
                // Documents are released in number order, and the first exception stops the loop,
                // so later documents are not exported.
                for (int i = 1; i <= batch.DocumentCount; i++)
                {
                    connector.Release(batch.GetDocument(i));
                    Console.WriteLine("Exported document " + i);
                }
                ended = 1;
                connector.EndBatch(batch, batchHandle, ReleaseResult.Successful);
                ended = 2;
                connector.EndRelease(releaseHandle, ReleaseResult.Successful);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Export failed: " + e.Message);
                // Each cleanup call has its own try, so a throw from EndBatch still lets
                // EndRelease run. Their exceptions are dropped, and only the first failure's
                // message is reported.
                try { if (ended < 1) connector.EndBatch(batch, batchHandle, ReleaseResult.Failed); } catch (Exception) { }
                try { if (ended < 2) connector.EndRelease(releaseHandle, ReleaseResult.Failed); } catch (Exception) { }
                return 1;
            }
        }

        /// <summary>The application's profile, which the connector reads its theme from; written when missing.</summary>
        public static void WriteAppProfile()
        {
            // This is the same path that Utilities.GetSpecialName builds for
            // ExpressAppProfileName.
            string profile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Kofax Express", "AppProfile.xml");
            if (!File.Exists(profile))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(profile));
                File.WriteAllText(profile, "<SerializedRoot><AppSettings><Members><ThemeName>Office 2007 Blue</ThemeName></Members></AppSettings></SerializedRoot>");
            }
        }
    }
}
