using GALRANIA.Common;

namespace PelviRel
{
	/// <summary>
	/// The date format of date properties: DD, MM and YYYY once each, and ? for any other
	/// character. Date formats are not evaluated, so there are no tags.
	/// </summary>
	internal class EvaluateDateFormat : EvaluateText
	{
		internal static readonly EvaluateDateFormat Instance = new EvaluateDateFormat();

		private readonly EvaluateOption[] m_Options;

		private EvaluateDateFormat()
		{
			m_Options = new EvaluateOption[]
			{
				Text("DD", "Day (DD)", "", "Two-digit day."),
				Text("MM", "Month (MM)", "", "Two-digit month."),
				Text("YYYY", "Year (YYYY)", "", "Four-digit year."),
				Text("?", "Any Character (?)", "", "Any separator character."),
				new EvaluateOption(-1, "", "", "", "", "", "", ""),
				Text("", "Clear", "", "Clears the date format.")
			};
		}

		private static EvaluateOption Text(string value, string caption, string menu, string help)
		{
			return new EvaluateOption(0, "", value, "", caption, menu, "", help);
		}

		internal override string Label()
		{
			return "Date format";
		}

		internal override EvaluateOption[] Options()
		{
			return m_Options;
		}

		internal override Syntax SyntaxCheck()
		{
			return Syntax.Text;
		}

		internal override string OptionValue(string tag, bool allowAllFields)
		{
			return null;
		}
	}
}
