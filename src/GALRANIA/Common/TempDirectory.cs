using System;

namespace GALRANIA.Common
{
	/// <summary>
	/// Manage the non-image transient file construction directory.
	/// </summary>
	internal class TempDirectory
	{
		#region Construction

		/// <summary>
		/// Acquire a reference to a shared directory for constructing export files. The first client initializes, uses, and eventually 
		/// deinitializes the directory. Clients subsequent to the first one use the directory without initializing it or deleting it.
		/// </summary>
		/// <param name="connectorStringId">The string id of a connector for which to obtain a file directory.</param>
		/// <param name="fileNumber">The next file number to be assigned.</param>
		internal static void Open(string connectorStringId, int fileNumber)
		{
			// The lock makes the first-client check and the count update a single step when
			// several threads open at once.
			lock (NewInstanceLock)
			{
				// If the directory connector string id identifies no directory, then use the connector string id to initialize the directory.
				if (String.IsNullOrEmpty(m_Path))
				{
					// Only the first client sets the path and file number, so later clients ignore
					// the number they pass in.
					m_Clients = 0;
					m_Path = Utilities.GetSpecialName(Utilities.SpecialName.ExportTempDirectory, connectorStringId);
					m_ShortPath = Utilities.GetSpecialName(Utilities.SpecialName.ShortPathName, m_Path);
					m_FileNumber = fileNumber;
				}

				m_Clients++;
			}
		}

		/// <summary>
		/// Dispose of the file construction directory when the last reference is released..
		/// </summary>
		internal static void Close()
		{
			// The same lock as Open, so a close cannot interleave with an open or another close.
			lock (NewInstanceLock)
			{
				// Was the directory initialized by a preceding Open method call?
				if (!String.IsNullOrEmpty(m_Path))
				{
					// Have all references to the directory been released?
					if (0 == --m_Clients)
					{
						// The shared directory is deleted only when the last client closes, and that
						// reset lets the next Open start over.
						Utilities.DeleteDirectory(m_Path);
						m_Path = String.Empty;
						m_ShortPath = String.Empty;
						m_FileNumber = 0;
					}
				}
			}
		}

		#endregion
		#region Public members

		/// <summary>
		/// The shared temporary file construction directory path.
		/// </summary>
		internal static string Path
		{
			get { return m_Path; }
		}

		/// <summary>
		/// The shared temporary file construction directory short (8.3) path.
		/// </summary>
		internal static string ShortPath
		{
			get { return m_ShortPath; }
		}

		/// <summary>
		/// Create a file name.
		/// </summary>
		/// <param name="fileExtension">The extension for the new file.</param>
		/// <returns>The file name.</returns>
		internal static string NewFileName(string fileExtension)
		{
			// The file number is passed by reference, so every call moves the shared counter on
			// and no name is handed out twice.
			return Utilities.GetTempFileName(m_Path, ref m_FileNumber, fileExtension);
		}

		/// <summary>
		/// Create a file name.
		/// </summary>
		/// <param name="fileExtension">The extension for the new file.</param>
		/// <returns>The 8.3 file name.</returns>
		internal static string NewShortFileName(string fileExtension)
		{
			// Long and short names draw on the same counter, so they never produce the same
			// number.
			return Utilities.GetTempFileName(m_ShortPath, ref m_FileNumber, fileExtension);
		}

		#endregion
		#region Private supporting members

		private static readonly object NewInstanceLock = new object();
		private static int m_Clients = 0;
		private static int m_FileNumber;
		private static string m_Path = string.Empty;
		private static string m_ShortPath = string.Empty;

		#endregion
	}
}
