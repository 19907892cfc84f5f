using System.Collections.Generic;
using System.IO;

namespace GALRANIA.DocuShare
{
	/// <summary>
	/// Communication log: each entry is a file of its own in the log directory. An empty directory
	/// means logging is off.
	/// </summary>
	internal class Log
	{
		private readonly string m_Directory;

		internal Log(string directory)
		{
			m_Directory = directory;
		}

		internal void Write(string name, List<string> lines)
		{
			if (string.IsNullOrEmpty(m_Directory))
			{
				return;
			}
			Directory.CreateDirectory(m_Directory);
			File.WriteAllLines(Path.Combine(m_Directory, name + ".log"), lines);
		}

		internal void Write(string name, string line)
		{
			Write(name, new List<string>(new string[] { line }));
		}
	}
}
