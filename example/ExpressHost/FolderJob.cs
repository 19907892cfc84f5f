// Example host that stands in for Kofax Express: the job, batch, documents and pages, read from a batch folder.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Kofax.Eclipse.Base;

namespace ExpressHost
{
    /// <summary>A job holding one batch: each sub-folder is a document, its images the pages, its index.txt Label=Value lines.</summary>
    public class FolderJob : IJob
    {
        /// <summary>
        /// Lower-case extensions with their dot. Load lower-cases each file's extension before it
        /// looks it up here, so "PAGE.TIF" counts as a page while index.txt and any other file is
        /// skipped.
        /// </summary>
        private static readonly string[] ImageExtensions = { ".tif", ".tiff", ".png", ".jpg", ".jpeg", ".bmp", ".gif" };
        /// <summary>
        /// Labels in the order they are first seen across the whole batch. Every FolderDocument
        /// holds this same list, so a label that first appears in a later document also gives
        /// earlier documents an extra index slot, which reads as an empty value.
        /// </summary>
        private readonly List<string> m_Labels = new List<string>();

        public FolderBatch Batch { get; private set; }

        public IIndexField[] IndexFields
        {
            // Built fresh on each read, one field per label in the shared list's order, which is
            // the order GetIndexDataValue(int) uses.
            get { return m_Labels.ConvertAll(label => (IIndexField)new FolderIndexField(label)).ToArray(); }
        }

        public IBatch GetBatch(string name)
        {
            // Uses an ordinal, case-sensitive compare, so only the loaded folder's exact name
            // matches and any other name gives null.
            return name == Batch.Name ? Batch : null;
        }

        public static FolderJob Load(string batchFolder)
        {
            FolderJob job = new FolderJob();
            // Trimming the trailing separator matters because Path.GetFileName below would give an
            // empty batch name for an argument like "batches/b1/".
            string folder = Path.GetFullPath(batchFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            List<FolderDocument> documents = new List<FolderDocument>();
            string[] documentFolders = Directory.GetDirectories(folder);
            // Directory.GetDirectories gives no fixed order, so an ordinal sort fixes the document
            // order: "doc10" comes before "doc2". Only immediate sub-folders become documents, and
            // files lying in the batch folder itself are ignored.
            Array.Sort(documentFolders, StringComparer.Ordinal);
            foreach (string documentFolder in documentFolders)
            {
                string[] files = Directory.GetFiles(documentFolder);
                // Pages follow the same ordinal name order, so page 1 is the first image name.
                Array.Sort(files, StringComparer.Ordinal);
                List<string> pages = new List<string>(Array.FindAll(files,
                    f => Array.IndexOf(ImageExtensions, Path.GetExtension(f).ToLowerInvariant()) >= 0));
                Dictionary<string, string> values = new Dictionary<string, string>();
                string indexFile = Path.Combine(documentFolder, "index.txt");
                // A document folder without index.txt still becomes a document, with no values of
                // its own.
                foreach (string line in File.Exists(indexFile) ? File.ReadAllLines(indexFile) : new string[0])
                {
                    int equals = line.IndexOf('=');
                    // This skips a line with no '=' (index -1) or one starting with '=' (index 0),
                    // so a label is never empty. Later '=' signs stay in the value: "Url=a=b"
                    // gives label "Url" and value "a=b".
                    if (equals <= 0)
                        continue;
                    string label = line.Substring(0, equals);
                    // If a label repeats within one file, the last line wins. Labels are not
                    // trimmed, so "Name " and "Name" are two labels.
                    values[label] = line.Substring(equals + 1);
                    if (!job.m_Labels.Contains(label))
                        job.m_Labels.Add(label);
                }
                // Documents are numbered from 1 in sorted folder order, which matches the number -
                // 1 lookup in FolderBatch.GetDocument. A sub-folder without images still counts as
                // a document with zero pages.
                documents.Add(new FolderDocument(documents.Count + 1, pages, values, job.m_Labels));
            }
            job.Batch = new FolderBatch(Path.GetFileName(folder), documents);
            return job;
        }
    }

    public class FolderIndexField : IIndexField
    {
        public FolderIndexField(string label) { Label = label; }
        public string Label { get; }
    }

    public class FolderBatch : IBatch
    {
        private readonly List<FolderDocument> m_Documents;

        public FolderBatch(string name, List<FolderDocument> documents) { Name = name; m_Documents = documents; }
        public string Name { get; }
        public int DocumentCount { get { return m_Documents.Count; } }
        /// <summary>
        /// Numbers are one-based; 0 or a number above DocumentCount throws from the list indexer.
        /// </summary>
        public IDocument GetDocument(int number) { return m_Documents[number - 1]; }
    }

    public class FolderDocument : IDocument
    {
        private readonly List<string> m_PageFiles;
        private readonly Dictionary<string, string> m_Values;
        private readonly List<string> m_JobLabels;

        public FolderDocument(int number, List<string> pageFiles, Dictionary<string, string> values, List<string> jobLabels)
        {
            Number = number; m_PageFiles = pageFiles; m_Values = values; m_JobLabels = jobLabels;
        }

        public int Number { get; }
        public int PageCount { get { return m_PageFiles.Count; } }
        /// <summary>
        /// This counts the job-wide labels, not the lines of this document's own index.txt.
        /// </summary>
        public int IndexDataCount { get { return m_JobLabels.Count; } }
        public IPage GetPage(int number) { return new FolderPage(number, m_PageFiles[number - 1]); }

        public string GetIndexDataValue(int index)
        {
            string value;
            // A job label missing from this document's index.txt reads as "", never null.
            return m_Values.TryGetValue(m_JobLabels[index], out value) ? value : "";
        }

        public string GetIndexDataValue(string label)
        {
            // An unknown label gives null, unlike a known label without a value, which gives ""
            // through the index overload.
            return m_JobLabels.Contains(label) ? GetIndexDataValue(m_JobLabels.IndexOf(label)) : null;
        }
    }

    public class FolderPage : IPage
    {
        private readonly string m_File;

        public FolderPage(int number, string file) { Number = number; m_File = file; }
        public int Number { get; }

        /// <summary>A new bitmap each call, read through memory so the file stays unlocked.</summary>
        public Image GetImage()
        {
            // The MemoryStream is not disposed here because the bitmap reads from it for its whole
            // life; disposing the image is the caller's job.
            Bitmap image = new Bitmap(new MemoryStream(File.ReadAllBytes(m_File)));
            if (image.HorizontalResolution <= 0 || image.VerticalResolution <= 0)
                image.SetResolution(96, 96); // as GDI+ on Windows reports a file without resolution; libgdiplus says 0
            return image;
        }
    }

    /// <summary>The host's own licence data: Kofax Express is activated.</summary>
    public class HostApplication : IApplication
    {
        public string SerialNumber { get { return "EXPRESS-DEMO-0001"; } }
        public int LicenseLevel { get { return 1; } }
    }
}
