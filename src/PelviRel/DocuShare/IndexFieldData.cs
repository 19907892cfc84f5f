/*
 * Holds small DocuShare records: an index field's base type, and a folder's name, item object and
 * slash-joined path.
 */
using System.IO;
using Interop.DSITEMENUMLib;

namespace PelviRel.DocuShare
{
	#region  IndexField
	internal class IndexFieldData
	{ 
		internal string BaseType;

		internal IndexFieldData(string baseType)
		{ 
			this.BaseType = baseType;
		}
	}
	#endregion

    internal class Folder
    {
        internal string Name;
        internal IItemObj ID;
        internal string Handle 
        {
            get
            {
                // Without an item object, the handle falls back to Collection- followed by the
                // name.
                return ID != null ? ID.Handle : "Collection-" + Name;
            }
        }
        internal string Path;

        internal Folder(string name, IItemObj id, string parentPath)
        {
            this.Name = name;
            this.ID = id;
            this.Path = (string.IsNullOrEmpty(parentPath)) ? this.Name : parentPath + "/" + this.Name;
        }
    }
}
