using System.Collections.Generic;

namespace GALRANIA.Common
{
	/// <summary>
	/// One entry of an EvaluateText menu: a tag with the text that stands for it, or a plain text.
	/// </summary>
	internal class EvaluateOption
	{
		/// <summary>Position in the menu; a negative Id is never shown.</summary>
		internal int Id;
		/// <summary>The &lt;tag&gt; of the stored text; empty for a plain text.</summary>
		internal readonly string Tag;
		/// <summary>The text inserted for the option (Actual).</summary>
		internal readonly string Value;
		/// <summary>The text shown for the tag in the text box (Proposed); empty to use Value.</summary>
		internal string ShowValue;
		/// <summary>The sub-menu holding the option; empty for the menu itself.</summary>
		internal readonly string Menu;
		/// <summary>The second-level sub-menu holding the option.</summary>
		internal readonly string SubMenu;
		/// <summary>The hint shown for the option's menu item.</summary>
		internal readonly string Help;

		private readonly string m_Caption;
		// The number of an <IndexValueN> option, 0 for any other.
		private readonly int m_IndexNumber;

		internal EvaluateOption(int id, string tag, string value, string showValue, string caption, string menu, string subMenu, string help)
		{
			Id = id;
			Tag = tag;
			Value = value;
			ShowValue = showValue;
			m_Caption = caption;
			Menu = menu;
			SubMenu = subMenu;
			Help = help;
			if (tag.StartsWith("<IndexValue"))
				int.TryParse(tag.Substring(11).TrimEnd('>'), out m_IndexNumber);
		}

		/// <summary>
		/// A copy of the option with another value, as a menu item carries it.
		/// </summary>
		internal EvaluateOption(EvaluateOption option, string value)
			: this(option.Id, option.Tag, value, option.ShowValue, option.m_Caption, option.Menu, option.SubMenu, option.Help)
		{
		}

		/// <summary>
		/// An index value option shows the name of the job's index field it stands for.
		/// </summary>
		internal void UpdateShow(List<string> indexFieldNames)
		{
			if (0 < m_IndexNumber && m_IndexNumber <= indexFieldNames.Count)
				ShowValue = "{" + indexFieldNames[m_IndexNumber - 1] + "}";
		}

		/// <summary>
		/// The menu caption. Index value options, counted from the Id of &lt;IndexValue1&gt;, are captioned
		/// by the job's index field names; one beyond the job's fields has an empty caption.
		/// </summary>
		internal string Caption(int indexValue1Id, List<string> indexFieldNames)
		{
			if (0 < m_IndexNumber && 0 <= indexValue1Id)
				return Utilities.GetValue(indexFieldNames, Id - indexValue1Id);
			return m_Caption;
		}
	}
}
