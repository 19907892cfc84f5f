using System;

namespace GALRANIA.Common
{
	/// <summary>
	/// This class represents general information about an export connector.
	/// </summary>
	internal class ConnectorInfo : IComparable
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">The subordinate export destination file format.</param>
		/// <param name="guid">The unique identifier built into the connector.</param>
		internal ConnectorInfo(string name, Guid guid)
		{
			Name = name;
			Guid = guid;
		}

		/// <summary>
		/// The subordinate export destination file format.
		/// </summary>
		internal readonly string Name;

		/// <summary>
		/// The unique identifier built into the connector.
		/// </summary>
		internal readonly Guid Guid;

		/// <summary>
		/// Get the subordinate export destination file format.
		/// </summary>
		/// <returns>The subordinate export destination file format.</returns>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Implement the IComparable interface.
		/// </summary>
		/// <param name="obj">The object to compare.</param>
		/// <returns>The result of the comparison.</returns>
		public int CompareTo(object obj)
		{
			// Connectors sort by name through ToString, so any object with the same text compares
			// as equal.
			return ToString().CompareTo(obj.ToString());
		}
	}
}
