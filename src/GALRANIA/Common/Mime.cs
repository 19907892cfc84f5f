using System.Collections.Generic;

namespace GALRANIA.Common
{
	/// <summary>
	/// MIME types of the file extensions that export file types produce.
	/// </summary>
	internal static class Mime
	{
		private static readonly Dictionary<string, string> Types = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase)
		{
			{ ".tif", "image/tiff" },
			{ ".tiff", "image/tiff" },
			{ ".pdf", "application/pdf" },
			{ ".jpg", "image/jpeg" },
			{ ".jpeg", "image/jpeg" },
			{ ".png", "image/png" },
			{ ".gif", "image/gif" },
			{ ".bmp", "image/bmp" },
			{ ".txt", "text/plain" },
			{ ".xml", "text/xml" },
			{ ".htm", "text/html" },
			{ ".html", "text/html" }
		};

		/// <summary>
		/// The MIME type of a file extension (with its dot); an unknown extension gives the generic
		/// binary type.
		/// </summary>
		internal static string Type(string extension)
		{
			string type;
			return Types.TryGetValue(extension, out type) ? type : "application/octet-stream";
		}
	}
}
