using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GALRANIA.Common
{
	/// <summary>
	/// Writes settings values to a stream, in the order a Deserializer reads them back. The stream
	/// stays open when the serializer is disposed.
	/// </summary>
	internal class Serializer : IDisposable
	{
		private readonly BinaryWriter m_Writer;

		internal Serializer(Stream output)
		{
			m_Writer = new BinaryWriter(output, Encoding.UTF8, true);
		}

		internal void Write(int value)
		{
			m_Writer.Write(value);
		}

		internal void Write(string value)
		{
			m_Writer.Write(value);
		}

		internal void Write(bool value)
		{
			m_Writer.Write(value);
		}

		internal void Write(Guid value)
		{
			m_Writer.Write(value.ToByteArray());
		}

		/// <summary>
		/// Writes the password protected for the current user, so the stored settings never hold
		/// it in clear text.
		/// </summary>
		internal void WritePassword(string password)
		{
			byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser);
			m_Writer.Write(data.Length);
			m_Writer.Write(data);
		}

		public void Dispose()
		{
			m_Writer.Flush();
		}
	}

	/// <summary>
	/// Reads settings values written by a Serializer. Reading past the end of the stream throws.
	/// </summary>
	internal class Deserializer : IDisposable
	{
		private readonly BinaryReader m_Reader;

		internal Deserializer(Stream input)
		{
			m_Reader = new BinaryReader(input, Encoding.UTF8, true);
		}

		internal int ReadInt32()
		{
			return m_Reader.ReadInt32();
		}

		internal string ReadString()
		{
			return m_Reader.ReadString();
		}

		internal bool ReadBoolean()
		{
			return m_Reader.ReadBoolean();
		}

		internal Guid ReadGuid()
		{
			return new Guid(ReadBytes(16));
		}

		internal string ReadPassword()
		{
			return Encoding.UTF8.GetString(ProtectedData.Unprotect(ReadBytes(m_Reader.ReadInt32()), null, DataProtectionScope.CurrentUser));
		}

		private byte[] ReadBytes(int count)
		{
			byte[] data = m_Reader.ReadBytes(count);
			if (data.Length != count)
			{
				throw new EndOfStreamException();
			}
			return data;
		}

		public void Dispose()
		{
		}
	}
}
