/*
 * Builds the title menu of tags and resolves each tag to text for one document. Evaluate stores
 * the document's batch, numbers, times and index values in fields, then hands the title to the
 * base Evaluate. OptionValue answers each tag from those stored fields. Because callers share the
 * single Instance, the fields keep the last document's values between calls.
 */
using System;
using System.Collections.Generic;
using GALRANIA.Common;

namespace PelviRel
{
	/// <summary>
	/// The document title: a path of literals and tags for the batch, the document, the export
	/// start, the current date and time, and the job's index values.
	/// </summary>
	internal class EvaluateDocumentName : EvaluateText
	{
		internal static readonly EvaluateDocumentName Instance = new EvaluateDocumentName();

		// Number of <IndexValueN> tags offered; the menu shows those the job has.
		private const int IndexValueCount = 20;

		private readonly EvaluateOption[] m_Options;
		/// <summary>
		/// Before the first Evaluate, tags give an empty batch name, zero numbers and the times at
		/// construction.
		/// </summary>
		private string m_BatchName = string.Empty;
		private DateTime m_ExportStart = DateTime.Now;
		private int m_DocumentNumber;
		private int m_PageCount;
		private DateTime m_Now = DateTime.Now;
		/// <summary>
		/// Stays null until Evaluate supplies the document's list.
		/// </summary>
		private List<string> m_IndexValues;

		private EvaluateDocumentName()
		{
			List<EvaluateOption> options = new List<EvaluateOption>();
			options.Add(Tag("<BatchName>", "Batch Name", "", "The name of the batch."));
			options.Add(Tag("<DocNumber>", "Document Number", "", "The number of the document in the batch."));
			options.Add(Tag("<DocNumberWithZero[8]>", "Document Number (8 digits)", "", "The number of the document in the batch, with leading zeros to 8 digits."));
			options.Add(Tag("<PageCount>", "Page Count", "", "The number of pages of the document."));
			options.Add(new EvaluateOption(-1, "", "", "", "", "", "", ""));
			foreach (string part in new string[] { "Year", "Month", "Day", "Hour", "Minute", "Second" })
				options.Add(Tag("<Export" + part + ">", "Export " + part, "Export Start", "The " + part.ToLower() + " when the export started."));
			foreach (string part in new string[] { "Year", "Month", "Day", "Hour", "Minute", "Second" })
				options.Add(Tag("<" + part + ">", part, "Date/Time", "The current " + part.ToLower() + "."));
			for (int i = 1; i <= IndexValueCount; i++)
				options.Add(Tag("<IndexValue" + i + ">", "Index Value " + i, "Index Values", "The value of this index field of the document."));
			options.Add(new EvaluateOption(-1, "", "", "", "", "", "", ""));
			options.Add(new EvaluateOption(0, "", "\\", "", "Collection Separator (\\)", "", "", "Separates a sub-collection from the title."));
			m_Options = options.ToArray();
		}

		private static EvaluateOption Tag(string tag, string show, string menu, string help)
		{
			// Trim strips the angle brackets at both ends, so "<DocNumberWithZero[8]>" with show
			// "Document Number (8 digits)" gives "{DocNumberWithZero[8]}" and "{Document Number (8
			// digits)}".
			return new EvaluateOption(0, tag, "{" + tag.Trim('<', '>') + "}", "{" + show + "}", show, menu, "", help);
		}

		internal override string Label()
		{
			return "Title";
		}

		internal override EvaluateOption[] Options()
		{
			return m_Options;
		}

		internal override Syntax SyntaxCheck()
		{
			// DocuShare paths use '/'.
			return Syntax.UnixPath;
		}

		internal override string OptionValue(string tag, bool allowAllFields)
		{
			switch (tag)
			{
				case "<BatchName>": return m_BatchName;
				case "<DocNumber>": return m_DocumentNumber.ToString();
				// D8 pads with leading zeros, so 42 gives "00000042"; a number of more than 8
				// digits is kept whole.
				case "<DocNumberWithZero[8]>": return m_DocumentNumber.ToString("D8");
				case "<PageCount>": return m_PageCount.ToString();
				case "<ExportYear>": return m_ExportStart.ToString("yyyy");
				case "<ExportMonth>": return m_ExportStart.ToString("MM");
				case "<ExportDay>": return m_ExportStart.ToString("dd");
				// HH is the 24-hour clock, so 3 PM gives "15".
				case "<ExportHour>": return m_ExportStart.ToString("HH");
				case "<ExportMinute>": return m_ExportStart.ToString("mm");
				case "<ExportSecond>": return m_ExportStart.ToString("ss");
				case "<Year>": return m_Now.ToString("yyyy");
				case "<Month>": return m_Now.ToString("MM");
				case "<Day>": return m_Now.ToString("dd");
				case "<Hour>": return m_Now.ToString("HH");
				case "<Minute>": return m_Now.ToString("mm");
				case "<Second>": return m_Now.ToString("ss");
			}
			int number;
			// Substring(11) skips the 11 characters of "<IndexValue", so "<IndexValue7>" leaves
			// "7>", parses to 7 and reads list index 6; numbers outside 1 to 20 fall through to
			// null.
			if (tag.StartsWith("<IndexValue") && int.TryParse(tag.Substring(11).TrimEnd('>'), out number) && 1 <= number && number <= IndexValueCount)
			{
				// A value beyond the document's values throws unless all fields are allowed.
				return GetValue(m_IndexValues, number - 1, allowAllFields);
			}
			// Null marks a tag this class does not know.
			return null;
		}

		/// <summary>
		/// The title of a document from the stored title text.
		/// </summary>
		internal string Evaluate(string title, string batchName, DateTime exportStart, int documentNumber, int pageCount, DateTime now, List<string> indexValues)
		{
			// All fields are set before the evaluation starts, because OptionValue reads them and
			// not the arguments.
			m_BatchName = batchName;
			m_ExportStart = exportStart;
			m_DocumentNumber = documentNumber;
			m_PageCount = pageCount;
			m_Now = now;
			m_IndexValues = indexValues;
			return Evaluate(title);
		}
	}
}
