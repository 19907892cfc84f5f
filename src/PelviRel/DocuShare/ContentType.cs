/*
 * Holds a content type's id, name and list of index fields, orders content types by name, and
 * writes or reads them through Serializer and Deserializer in the same field order.
 */
using System;
using System.Collections.Generic;
using GALRANIA.Common;

namespace PelviRel.DocuShare
{
	#region  ContentType
    internal class ContentType : IComparable
	{
		internal readonly string Id;
		internal readonly string Name;
        internal List<IndexField> IndexFields;

		internal ContentType(string id, string name)
		{
			this.Id = id;
			this.Name = name;
            this.IndexFields = new List<IndexField>();
		}

		public override string ToString()
		{
			return this.Name;
		}

		public int CompareTo(object obj)
		{   
			// Compares Name with the other object's ToString text using the culture-sensitive
			// string comparison.
			return this.ToString().CompareTo(obj.ToString());
		}
		
		internal void Add(IndexField property)
		{
			this.IndexFields.Add(property);
		}

        #region  Internal accessibility

        internal ContentType()
        {
            this.Id = string.Empty;
            this.Name = string.Empty;
            this.IndexFields = new List<IndexField>();
        }

        /// <summary>
        /// Reads in the order Write uses: id, name, a count, then that many index fields; a count
        /// of zero or less reads no fields.
        /// </summary>
        internal ContentType(Deserializer reader)
        {
            this.Id = reader.ReadString();
            this.Name = reader.ReadString();
            this.IndexFields = new List<IndexField>();
            int count = reader.ReadInt32();
            while (--count >= 0)
            {
                this.IndexFields.Add(new IndexField(reader));
            }
        }

        internal void Write(Serializer writer)
        {
            writer.Write(this.Id);
            writer.Write(this.Name);
            writer.Write(this.IndexFields.Count);
            foreach (IndexField indexField in this.IndexFields)
            {
                indexField.Write(writer);
            }
        }
        #endregion
    }
	#endregion
}
