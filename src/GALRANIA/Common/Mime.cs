namespace GALRANIA.Common
{
	/// <summary>
	/// MIME types of the file extensions that export file types produce.
	/// </summary>
	internal static class Mime
	{
		/// <summary>
		/// The MIME type of a file extension (with its dot); an unknown extension gives the generic
		/// binary type.
		/// </summary>
		internal static string Type(string extension)
		{
			switch (extension.ToLowerInvariant())
			{
				case ".tif":
				case ".tiff":
					return "image/tiff";
				case ".pdf":
					return "application/pdf";
				case ".jpg":
				case ".jpeg":
					return "image/jpeg";
				case ".png":
					return "image/png";
				case ".gif":
					return "image/gif";
				case ".bmp":
					return "image/bmp";
				case ".txt":
					return "text/plain";
				case ".xml":
					return "text/xml";
				case ".htm":
				case ".html":
					return "text/html";
				default:
					return "application/octet-stream";
			}
		}
	}
}
