using System.Collections.Generic;
using GALRANIA.Common;

namespace PelviRel.DocuShare
{
    class IndexField
    {
        /// <summary>Predefined types.</summary>
        internal enum PropertyType
        {
            /// <summary>String</summary>
            String = 1,
            /// <summary>Text</summary>
            Text = 2,
            /// <summary>URL</summary>
            URL = 3,
            /// <summary>Boolean</summary>
            Boolean = 4,
            /// <summary>Integer</summary>
            Integer = 5,
            /// <summary>Float</summary>
            Float = 6,
            /// <summary>Menu</summary>
            Menu = 7,
            /// <summary>Date</summary>
            Date = 8,
            /// <summary>Email</summary>
            Email = 9
        }

        /// <summary>The DocuShare Id of the index field.</summary>
        internal readonly string Id;

        /// <summary>The label of the index field.</summary>
        internal readonly string Label;

        /// <summary>Whether the index field is custom or predefined.</summary>
        internal readonly bool Custom;

        /// <summary>The type of the index field.</summary>
        internal readonly PropertyType PropType;

        /// <summary>Whether the index field is required or not.</summary>
        internal readonly bool Required;

        /// <summary>Whether the index field is multivalued or not.</summary>
        internal readonly bool MultiValued;

        /// <summary>The length of the index field (predefined fields).</summary>
        internal readonly int Length;

        /// <summary>The minimum of the index field (predefined fields).</summary>
        internal readonly int Minimum;

        /// <summary>The maximum of the index field (predefined fields).</summary>
        internal readonly int Maximum;
        
        /// <summary>The menu options of the index field (predefined fields).</summary>
        internal readonly List<string> MenuOptions;

        /// <summary>Constructs an index field of String type.</summary>
        /// <param name="id">The DocuShare Id of the index field.</param>
        internal IndexField(string id)
            : this(id, id, false, PropertyType.String, false, false, 0, 0, 0, new List<string>())
        { }

        /// <summary>Constructs an index field of Menu type.</summary>
        /// <param name="id">The DocuShare Id of the index field.</param>
        /// <param name="menuOptions">The string-array list of menu options.</param>
        internal IndexField(string id, params string[] menuOptions)
            : this(id, id, false, PropertyType.Menu, false, false, 0, 0, 0, new List<string>(menuOptions))
        { }

        /// <summary>Constructs an index field.</summary>
        /// <param name="id">The DocuShare Id of the index field.</param>
        /// <param name="label">The label of the index field.</param>
        /// <param name="custom">Whether the index field is custom or predefined.</param>
        /// <param name="propType">The type of the index field.</param>
        /// <param name="required">Whether the index field is required or not.</param>
        /// <param name="multiValued">Whether the index field is multivalued or not.</param>
        /// <param name="length">The length of the index field (predefined fields).</param>
        /// <param name="minimum">The minimum of the index field (predefined fields).</param>
        /// <param name="maximum">The maximum of the index field (predefined fields).</param>
        /// <param name="menuOptions">The menu options of the index field (predefined fields).</param>
        internal IndexField(string id, string label, bool custom, PropertyType propType,
            bool required, bool multiValued,
            int length, int minimum, int maximum, List<string> menuOptions)
        {
            this.Id = id;
            this.Label = label;
            this.Custom = custom;
            this.PropType = propType;
            this.Required = required;
            this.MultiValued = multiValued;
            this.Length = length;
            this.Minimum = minimum;
            this.Maximum = maximum;
            // The list is stored by reference, not copied. Later changes made through the caller's
            // list show up in this field, even though the field itself is readonly.
            this.MenuOptions = menuOptions;
        }

        /// <summary>Constructs an index field by deserializing from the Deserializer.</summary>
        /// <param name="reader">A pre-constructed deserializer.</param>
        internal IndexField(Deserializer reader)
        {
            // The version must be read first, because the two layouts below share this leading
            // part and differ only after it.
            int version = reader.ReadInt32();
            Id = reader.ReadString();
            Label = reader.ReadString();
            Custom = reader.ReadBoolean();
            // The integer is cast without a range check, so a stored value outside 1 to 9 gives a
            // PropertyType that matches no named member.
            PropType = (PropertyType)reader.ReadInt32();
            Required = reader.ReadBoolean();
            MultiValued = reader.ReadBoolean();
            MenuOptions = new List<string>();

            // Only versions 1 and 2 carry extra fields. Any other version stops after MultiValued,
            // so Length, Minimum and Maximum stay 0 and MenuOptions stays empty. That version's
            // trailing data is not consumed, so whatever is read next from the same stream starts
            // at the wrong position.
            switch (version)
            {
                default:
                    break;
                // Version 1 records have no Length, Minimum or Maximum, so those keep their
                // default of 0 and only the menu options follow.
                case 1:
                    {
                        int optionsCount = reader.ReadInt32();
                        // The post-decrement reads exactly optionsCount strings, for example 3
                        // reads three. A count of zero or a negative count reads nothing.
                        while (optionsCount-- > 0)
                            MenuOptions.Add(reader.ReadString());
                        break;
                    }
                // Version 2 is the layout that Write produces. The field order here must match
                // Write exactly, since the stream holds no field names.
                case 2:
                    {
                        Length = reader.ReadInt32();
                        Minimum = reader.ReadInt32();
                        Maximum = reader.ReadInt32();
                        int optionsCount = reader.ReadInt32();
                        while (optionsCount-- > 0)
                            MenuOptions.Add(reader.ReadString());
                        break;
                    }
            }
        }

        /// <summary>Serializes this instance by writing it out to the Serializer.</summary>
        /// <param name="writer">A pre-constructed serializer.</param>
        internal void Write(Serializer writer)
        {
            // This is the format version that the deserializing constructor switches on. If fields
            // are added or reordered, raise this number and add a matching case to the reader so
            // older profiles still load.
            writer.Write(2);
            writer.Write(Id);
            writer.Write(Label);
            writer.Write(Custom);
            writer.Write((int)PropType);
            writer.Write(Required);
            writer.Write(MultiValued);
            writer.Write(Length);
            writer.Write(Minimum);
            writer.Write(Maximum);
            // The count goes before the strings so the reader knows how many to read. MenuOptions
            // must not be null here, or Write throws.
            writer.Write(MenuOptions.Count);
            foreach (string s in MenuOptions)
                writer.Write(s);
        }

        /// <summary>Returns a label representation of this index field.</summary>
        public override string ToString()
        {
            return Label;
        }
    }
}
