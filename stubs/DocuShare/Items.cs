// Stand-in for the DocuShare client libraries and server: everything is kept in a store folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Interop.DSServerMap;

namespace Interop.DSITEMENUMLib
{
    /// <summary>How get_CustomProp and set_CustomProp pass a property value.</summary>
    public enum EnumPropertyObjectType
    {
        OO_PropStringType = 1,
        OO_PropIntegerType = 2,
        OO_PropFloatType = 3,
        OO_PropBooleanType = 4,
        OO_PropDateType = 5,
        OO_EnumPropValuesType = 6
    }

    public interface IItemObj
    {
        string Handle { get; }

        string Title { get; set; }

        string Name { get; set; }

        string ParentHandle { get; set; }

        string Summary { get; set; }

        string Description { get; set; }

        string Author { get; set; }

        string Keywords { get; set; }

        string MimeType { get; set; }

        int TypeNum { get; }

        int DSLoadChildren();

        object EnumObjects(int content);

        int DSCreate();

        int DSUpload();

        object get_CustomProp(string id, int type);

        void set_CustomProp(string id, int type, ref object value);
    }

    public interface IEnumObj
    {
        int NextPos { get; }

        IItemObj nextItem { get; }

        void reset();
    }

    public interface IEnumPropValues
    {
        void reset();

        void Clear();

        IPropValue newItem();
    }

    public interface IPropValue
    {
        string value { get; set; }
    }

    /// <summary>
    /// A collection or document. A new item gets its handle (class-number) when DSCreate or
    /// DSUpload saves it to the store.
    /// </summary>
    public class Item : IItemObj
    {
        public const int Success = 0;
        public const int NoItems = 259;
        public const int NoParent = -1;
        public const int MissesRequiredProperty = -400;

        // The keys written first, in this order; custom properties follow.
        private static readonly string[] Standard = { "class", "title", "name", "mimetype", "parent", "author", "summary", "description", "keywords", "file" };

        private readonly Store m_Store;
        private readonly string m_Class;
        // Values are stored as text (dates as yyyy-MM-dd), menus as PropValues.
        private readonly SortedDictionary<string, object> m_Custom = new SortedDictionary<string, object>(StringComparer.Ordinal);

        internal Item(Store store, string className, string handle)
        {
            this.m_Store = store;
            this.m_Class = className;
            this.Handle = handle;
            // The root collection is titled "Server"; a new item has no title yet.
            this.Title = handle;
        }

        public string Handle { get; private set; }

        public string Title { get; set; }

        /// <summary>The local path of the file to upload; a stored item gives its file name.</summary>
        public string Name { get; set; }

        public string ParentHandle { get; set; }

        public string Summary { get; set; }

        public string Description { get; set; }

        public string Author { get; set; }

        public string Keywords { get; set; }

        public string MimeType { get; set; }

        /// <summary>2 for a collection, 3 for a document.</summary>
        public int TypeNum
        {
            get { return "Collection" == this.m_Class ? 2 : 3; }
        }

        internal static Item Load(Store store, string handle)
        {
            List<KeyValuePair<string, string>> properties = store.Read(handle);
            Item item = new Item(store, Value(properties, "class"), handle);
            item.Title = Value(properties, "title");
            item.Name = Value(properties, "name");
            item.MimeType = Value(properties, "mimetype");
            item.ParentHandle = Value(properties, "parent");
            item.Author = Value(properties, "author");
            item.Summary = Value(properties, "summary");
            item.Description = Value(properties, "description");
            item.Keywords = Value(properties, "keywords");
            foreach (KeyValuePair<string, string> property in properties)
            {
                if (0 > Array.IndexOf(Standard, property.Key))
                {
                    item.m_Custom[property.Key] = property.Value;
                }
            }
            return item;
        }

        public int DSLoadChildren()
        {
            return 0 < this.Children().Count ? Success : NoItems;
        }

        /// <summary>Enumerates all children, collections and documents, whatever the content flags.</summary>
        public object EnumObjects(int content)
        {
            return new EnumObj(this.Children());
        }

        public int DSCreate()
        {
            if (!this.ParentExists())
            {
                return NoParent;
            }
            this.Save(null);
            return Success;
        }

        /// <summary>Copies the file that Name names into the store and saves the item.</summary>
        public int DSUpload()
        {
            if (!this.ParentExists())
            {
                return NoParent;
            }
            foreach (string id in this.m_Store.RequiredProperties(this.m_Class))
            {
                if (string.IsNullOrEmpty(this.Text(id)))
                {
                    return MissesRequiredProperty;
                }
            }
            if (null == this.Handle)
            {
                this.Handle = this.m_Store.NewHandle(this.m_Class);
            }
            string file = this.Handle + Path.GetExtension(this.Name);
            File.Copy(this.Name, Path.Combine(this.m_Store.Folder, file), true);
            this.Save(file);
            return Success;
        }

        /// <summary>
        /// The values of a menu property, the one kind that is read back (OO_EnumPropValuesType).
        /// </summary>
        public object get_CustomProp(string id, int type)
        {
            object value;
            this.m_Custom.TryGetValue(id, out value);
            if (!(value is PropValues))
            {
                value = new PropValues(value as string);
                this.m_Custom[id] = value;
            }
            return value;
        }

        public void set_CustomProp(string id, int type, ref object value)
        {
            switch ((EnumPropertyObjectType)type)
            {
                case EnumPropertyObjectType.OO_PropDateType:
                    this.m_Custom[id] = ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case EnumPropertyObjectType.OO_PropBooleanType:
                    this.m_Custom[id] = (bool)value ? "true" : "false";
                    break;
                default:
                    this.m_Custom[id] = Convert.ToString(value, CultureInfo.InvariantCulture);
                    break;
            }
        }

        public override string ToString()
        {
            return this.Handle;
        }

        private void Save(string file)
        {
            if (null == this.Handle)
            {
                this.Handle = this.m_Store.NewHandle(this.m_Class);
            }
            string[] values = { this.m_Class, this.Title, null == this.Name ? null : Path.GetFileName(this.Name), this.MimeType, this.ParentHandle, this.Author, this.Summary, this.Description, this.Keywords, file };
            List<KeyValuePair<string, string>> properties = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < Standard.Length; i++)
            {
                properties.Add(new KeyValuePair<string, string>(Standard[i], values[i]));
            }
            foreach (string id in this.m_Custom.Keys)
            {
                properties.Add(new KeyValuePair<string, string>(id, this.Text(id)));
            }
            this.m_Store.Write(this.Handle, properties);
        }

        /// <summary>The value of a property as stored; a menu gives its values joined by ','.</summary>
        private string Text(string id)
        {
            switch (id)
            {
                case "title": return this.Title;
                case "author": return this.Author;
                case "summary": return this.Summary;
                case "description": return this.Description;
                case "keywords": return this.Keywords;
            }
            object value;
            this.m_Custom.TryGetValue(id, out value);
            PropValues values = value as PropValues;
            return null == values ? (string)value : string.Join(",", values.Values());
        }

        private bool ParentExists()
        {
            return Store.Root == this.ParentHandle
                || (null != this.ParentHandle && this.ParentHandle.StartsWith("Collection-") && this.m_Store.Contains(this.ParentHandle));
        }

        private List<IItemObj> Children()
        {
            List<IItemObj> children = new List<IItemObj>();
            foreach (string handle in this.m_Store.Handles())
            {
                Item item = Load(this.m_Store, handle);
                if (this.Handle == item.ParentHandle)
                {
                    children.Add(item);
                }
            }
            return children;
        }

        private static string Value(List<KeyValuePair<string, string>> properties, string key)
        {
            foreach (KeyValuePair<string, string> property in properties)
            {
                if (key == property.Key)
                {
                    return property.Value;
                }
            }
            return null;
        }
    }

    /// <summary>Walks a list of items; NextPos is the 1-based position of the next item, 0 at the end.</summary>
    public class EnumObj : IEnumObj
    {
        private readonly List<IItemObj> m_Items;
        private int m_Position;

        internal EnumObj(List<IItemObj> items)
        {
            this.m_Items = items;
        }

        public int NextPos
        {
            get { return this.m_Position < this.m_Items.Count ? this.m_Position + 1 : 0; }
        }

        public IItemObj nextItem
        {
            get { return this.m_Items[this.m_Position++]; }
        }

        public void reset()
        {
            this.m_Position = 0;
        }
    }

    /// <summary>The values of a menu property.</summary>
    public class PropValues : IEnumPropValues
    {
        private readonly List<IPropValue> m_Items = new List<IPropValue>();

        internal PropValues(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                foreach (string value in text.Split(','))
                {
                    this.newItem().value = value;
                }
            }
        }

        /// <summary>There is no position to move back; only newItem is offered.</summary>
        public void reset()
        {
        }

        public void Clear()
        {
            this.m_Items.Clear();
        }

        public IPropValue newItem()
        {
            PropValue item = new PropValue();
            this.m_Items.Add(item);
            return item;
        }

        internal List<string> Values()
        {
            List<string> values = new List<string>();
            foreach (IPropValue item in this.m_Items)
            {
                values.Add(item.value);
            }
            return values;
        }
    }

    public class PropValue : IPropValue
    {
        public string value { get; set; }
    }
}
