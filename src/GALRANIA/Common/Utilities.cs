using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
	/// <summary>
	/// Helpers shared by the export connectors.
	/// </summary>
	internal static class Utilities
	{
		/// <summary>
		/// The names that GetSpecialName resolves.
		/// </summary>
		internal enum SpecialName
		{
			ExportLogDirectory,
			ExpressAppProfileName,
			ExportTempDirectory,
			ShortPathName
		}

		/// <summary>
		/// Total number of pages of the batch's documents.
		/// </summary>
		internal static int BatchPageCount(IBatch batch)
		{
			int pageCount = 0;
			// Documents are numbered from one.
			for (int documentNumber = 1; documentNumber <= batch.DocumentCount; documentNumber++)
				pageCount += batch.GetDocument(documentNumber).PageCount;
			return pageCount;
		}

		/// <summary>
		/// Applies the application's display theme to the dialogs and message boxes shown next.
		/// </summary>
		internal static void SetThemeName(string themeName)
		{
			UserLookAndFeel.Default.SetSkinStyle(themeName);
		}

		/// <summary>
		/// True when the host's SDK is version 3.1 or 3.2.
		/// </summary>
		internal static bool IsExpectedKofaxExpressVersion()
		{
			Version version = typeof(IReleaseScript2).Assembly.GetName().Version;
			return 3 == version.Major && (1 == version.Minor || 2 == version.Minor);
		}

		/// <summary>
		/// Resolve a special name.
		/// </summary>
		/// <param name="name">What to resolve.</param>
		/// <param name="value">The connector string id for the connector directories, the path for ShortPathName.</param>
		internal static string GetSpecialName(SpecialName name, string value)
		{
			string express = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Kofax Express");
			switch (name)
			{
				case SpecialName.ExportLogDirectory:
					return Path.Combine(express, "Export Connectors", value, "Log");
				case SpecialName.ExpressAppProfileName:
					return Path.Combine(express, "AppProfile.xml");
				case SpecialName.ExportTempDirectory:
					return Path.Combine(Path.GetTempPath(), "Kofax Express", value);
				default:
					// This system has no 8.3 short names, so the path stands for itself.
					return value;
			}
		}

		/// <summary>
		/// The host's main window, read late-bound: a host without a theme manager throws when it is
		/// asked for one.
		/// </summary>
		internal static dynamic KofaxExpressMainWindow()
		{
			return 0 < Application.OpenForms.Count ? Application.OpenForms[0] : null;
		}

		internal static void DeleteDirectory(string path)
		{
			if (Directory.Exists(path))
				Directory.Delete(path, true);
		}

		/// <summary>
		/// A new file name in the directory, made when missing: the number in eight hex digits and
		/// the extension. The number moves on past every name handed out or already taken.
		/// </summary>
		internal static string GetTempFileName(string directory, ref int number, string extension)
		{
			Directory.CreateDirectory(directory);
			string fileName;
			do
			{
				fileName = Path.Combine(directory, number.ToString("X8") + extension);
				number++;
			} while (File.Exists(fileName));
			return fileName;
		}

		/// <summary>
		/// The value of the key, or an empty value when the key is missing.
		/// </summary>
		internal static string GetValue(IDictionary<string, string> values, string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : string.Empty;
		}

		/// <summary>
		/// The value at the index, or an empty value when the list has none there.
		/// </summary>
		internal static string GetValue(IList<string> values, int index)
		{
			return (null != values && 0 <= index && index < values.Count) ? values[index] : string.Empty;
		}

		/// <summary>
		/// Puts the form of this window handle above all other windows.
		/// </summary>
		internal static void SetWindowTopMost(IntPtr handle)
		{
			Form form = Control.FromHandle(handle) as Form;
			if (null != form)
			{
				form.TopMost = true;
				form.Activate();
			}
		}

		internal static string GetAssemblyVersion(Type type)
		{
			return type.Assembly.GetName().Version.ToString();
		}
	}
}
