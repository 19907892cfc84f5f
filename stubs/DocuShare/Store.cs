// Stand-in for the DocuShare client libraries and server: everything is kept in a store folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Interop.DSServerMap
{
    /// <summary>
    /// The store folder that plays the server. It holds the class schemas (schemas.xml), the last
    /// handle number given out (counter), one text file per item (Handle.properties, lines of
    /// key=value) and, for a document, its content (Handle plus the extension of the uploaded file).
    /// </summary>
    internal class Store
    {
        /// <summary>The handle of the root collection.</summary>
        internal const string Root = "Server";

        internal Store(string folder)
        {
            this.Folder = folder;
        }

        internal string Folder { get; private set; }

        internal string SchemaFile
        {
            get { return Path.Combine(this.Folder, "schemas.xml"); }
        }

        /// <summary>
        /// Returns the store named by a file: URL, or null when the address is not a file: URL.
        /// </summary>
        internal static Store Open(string address)
        {
            Uri uri;
            if (null == address || !Uri.TryCreate(address, UriKind.Absolute, out uri) || !uri.IsFile)
            {
                return null;
            }
            return new Store(uri.LocalPath);
        }

        /// <summary>A store exists when its folder holds the schema file.</summary>
        internal bool Exists()
        {
            return File.Exists(this.SchemaFile);
        }

        internal bool IsClass(string name)
        {
            return null != this.FindClass(name);
        }

        /// <summary>
        /// The names of the properties that the class schema marks required (a required element is
        /// present).
        /// </summary>
        internal List<string> RequiredProperties(string className)
        {
            List<string> names = new List<string>();
            XmlNode classNode = this.FindClass(className);
            if (null != classNode)
            {
                foreach (XmlNode prop in Children(classNode, "propschema"))
                {
                    List<XmlNode> name = Children(prop, "name");
                    if (0 < name.Count && 0 < Children(prop, "required").Count)
                    {
                        names.Add(name[0].InnerText);
                    }
                }
            }
            return names;
        }

        /// <summary>Gives out the next handle; numbers are counted over all classes.</summary>
        internal string NewHandle(string className)
        {
            string counterFile = Path.Combine(this.Folder, "counter");
            int number = 1 + (File.Exists(counterFile) ? int.Parse(File.ReadAllText(counterFile).Trim()) : 0);
            File.WriteAllText(counterFile, number.ToString());
            return className + "-" + number;
        }

        internal bool Contains(string handle)
        {
            return File.Exists(this.PropertiesFile(handle));
        }

        /// <summary>The handles of all stored items, in the order they were created.</summary>
        internal List<string> Handles()
        {
            List<string> handles = new List<string>();
            foreach (string file in Directory.GetFiles(this.Folder, "*.properties"))
            {
                handles.Add(Path.GetFileNameWithoutExtension(file));
            }
            handles.Sort((a, b) => Number(a).CompareTo(Number(b)));
            return handles;
        }

        internal List<KeyValuePair<string, string>> Read(string handle)
        {
            List<KeyValuePair<string, string>> properties = new List<KeyValuePair<string, string>>();
            foreach (string line in File.ReadAllLines(this.PropertiesFile(handle), Encoding.UTF8))
            {
                int i = line.IndexOf('=');
                if (0 < i)
                {
                    properties.Add(new KeyValuePair<string, string>(line.Substring(0, i), Unescape(line.Substring(i + 1))));
                }
            }
            return properties;
        }

        /// <summary>Writes one key=value line per property; null values are left out.</summary>
        internal void Write(string handle, List<KeyValuePair<string, string>> properties)
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> property in properties)
            {
                if (null != property.Value)
                {
                    text.Append(property.Key).Append('=').Append(Escape(property.Value)).Append('\n');
                }
            }
            File.WriteAllText(this.PropertiesFile(handle), text.ToString(), new UTF8Encoding(false));
        }

        private string PropertiesFile(string handle)
        {
            return Path.Combine(this.Folder, handle + ".properties");
        }

        private XmlNode FindClass(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(this.SchemaFile);
            foreach (XmlNode node in doc.SelectNodes("//*[local-name()='classschema']"))
            {
                if (null != node.Attributes["name"] && name == node.Attributes["name"].Value)
                {
                    return node;
                }
            }
            return null;
        }

        private static List<XmlNode> Children(XmlNode node, string localName)
        {
            List<XmlNode> children = new List<XmlNode>();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (localName == child.LocalName)
                {
                    children.Add(child);
                }
            }
            return children;
        }

        private static int Number(string handle)
        {
            int number;
            int.TryParse(handle.Substring(handle.LastIndexOf('-') + 1), out number);
            return number;
        }

        private static string Escape(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string value)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if ('\\' == value[i] && i + 1 < value.Length)
                {
                    i++;
                    text.Append('n' == value[i] ? '\n' : 'r' == value[i] ? '\r' : value[i]);
                }
                else
                {
                    text.Append(value[i]);
                }
            }
            return text.ToString();
        }
    }
}
