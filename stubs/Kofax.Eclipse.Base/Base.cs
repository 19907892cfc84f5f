// Stand-in for the Kofax Express SDK (Kofax.Eclipse.Base): only the interfaces and enums that the
// connector calls, as the host hands them in. The host itself is not rebuilt.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Kofax.Eclipse.Base
{
    public enum ReleaseMode { SinglePage, MultiPage }

    public enum ReleaseResult { Successful, Failed }

    /// <summary>A file type (export format) of the host.</summary>
    public interface IExporter
    {
        Guid Id { get; }
        string Name { get; }
        string Description { get; }
        string DefaultExtension { get; }
        bool IsCustomizable { get; }
        void DeserializeSettings(Stream input);
        void SerializeSettings(Stream output);
        void Setup(IDictionary<string, string> releaseData);
    }

    /// <summary>A file type whose setup can preview the documents of the batch.</summary>
    public interface IExporterEx : IExporter
    {
        void Setup(IDictionary<string, string> releaseData, List<IDocument> documents);
    }

    /// <summary>A file type that writes a whole document into one file.</summary>
    public interface IDocumentOutputConverter : IExporter
    {
        void Convert(IDocument document, string fileName);
    }

    public interface IIndexField
    {
        string Label { get; }
    }

    public interface IJob
    {
        IIndexField[] IndexFields { get; }
        IBatch GetBatch(string name);
    }

    public interface IBatch
    {
        string Name { get; }
        int DocumentCount { get; }
        /// <summary>Documents are numbered from one.</summary>
        IDocument GetDocument(int number);
    }

    public interface IDocument
    {
        int Number { get; }
        int PageCount { get; }
        int IndexDataCount { get; }
        string GetIndexDataValue(int index);
        /// <summary>The value of the index field with this label, or null.</summary>
        string GetIndexDataValue(string label);
        /// <summary>Pages are numbered from one.</summary>
        IPage GetPage(int number);
    }

    public interface IPage
    {
        int Number { get; }
        /// <summary>The page image, as the converter writes it.</summary>
        Image GetImage();
    }

    /// <summary>General application state: the host's licence data.</summary>
    public interface IApplication
    {
        string SerialNumber { get; }
        int LicenseLevel { get; }
    }

    /// <summary>Version 1 of an export connector.</summary>
    public interface IReleaseScript
    {
        Guid Id { get; }
        string Name { get; }
        string Description { get; }
        ReleaseMode WorkingMode { get; }
        bool IsSupported(ReleaseMode mode);
        void DeserializeSettings(Stream input);
        void SerializeSettings(Stream output);
        void Setup(IList<IExporter> exporters, IIndexField[] indexFields, IDictionary<string, string> releaseData);
        object StartRelease(IList<IExporter> exporters, IIndexField[] indexFields, IDictionary<string, string> releaseData);
        object StartBatch(IBatch batch);
        object StartDocument(IDocument doc);
        void Release(IPage page);
        void Release(IDocument doc);
        void EndDocument(IDocument doc, object handle, ReleaseResult result);
        void EndBatch(IBatch batch, object handle, ReleaseResult result);
        void EndRelease(object handle, ReleaseResult result);
    }

    /// <summary>Version 2 of an export connector: setup and release with the job and licence data.</summary>
    public interface IReleaseScript2 : IReleaseScript
    {
        void Setup(IList<IExporter> exporters, IJob job, IDictionary<string, string> releaseData, IApplication licenseData);
        void CustomizeSettings(IList<IExporter> exporters, IJob job, IApplication licenseData);
        object StartRelease(IList<IExporter> exporters, IIndexField[] indexFields, IDictionary<string, string> releaseData, IApplication licenseData);
    }
}
