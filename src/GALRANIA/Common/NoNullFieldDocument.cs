using System.Drawing;
using Kofax.Eclipse.Base;

namespace GALRANIA.Common
{
	/// <summary>
	/// A document whose index field values are never null: a missing value reads as empty.
	/// </summary>
	internal class NoNullFieldDocument : IDocument
	{
		protected readonly IDocument m_Document;

		internal NoNullFieldDocument(IDocument document)
		{
			m_Document = document;
		}

		public int Number { get { return m_Document.Number; } }
		public int PageCount { get { return m_Document.PageCount; } }
		public int IndexDataCount { get { return m_Document.IndexDataCount; } }

		public string GetIndexDataValue(int index)
		{
			return m_Document.GetIndexDataValue(index) ?? string.Empty;
		}

		public string GetIndexDataValue(string label)
		{
			return m_Document.GetIndexDataValue(label) ?? string.Empty;
		}

		public virtual IPage GetPage(int number)
		{
			return m_Document.GetPage(number);
		}
	}

	/// <summary>
	/// A document whose page images carry a visible demonstration stamp, as the converter reads
	/// them.
	/// </summary>
	internal class StampedDocument : NoNullFieldDocument
	{
		internal StampedDocument(IDocument document)
			: base(document)
		{
		}

		public override IPage GetPage(int number)
		{
			return new StampedPage(m_Document.GetPage(number));
		}

		private class StampedPage : IPage
		{
			private readonly IPage m_Page;

			internal StampedPage(IPage page)
			{
				m_Page = page;
			}

			public int Number { get { return m_Page.Number; } }

			/// <summary>
			/// A colour copy of the page with a red band across its middle that reads
			/// "DEMONSTRATION".
			/// </summary>
			public Image GetImage()
			{
				using (Image page = m_Page.GetImage())
				{
					Bitmap stamped = new Bitmap(page.Width, page.Height);
					stamped.SetResolution(page.HorizontalResolution, page.VerticalResolution);
					using (Graphics g = Graphics.FromImage(stamped))
					using (Font font = new Font(FontFamily.GenericSansSerif, page.Width / 16, FontStyle.Bold, GraphicsUnit.Pixel))
					using (StringFormat format = new StringFormat())
					{
						format.Alignment = StringAlignment.Center;
						format.LineAlignment = StringAlignment.Center;
						g.DrawImage(page, 0, 0, page.Width, page.Height);
						RectangleF band = new RectangleF(0, page.Height * 0.4f, page.Width, page.Height * 0.2f);
						g.FillRectangle(Brushes.Red, band);
						g.DrawString("DEMONSTRATION", font, Brushes.White, band, format);
					}
					return stamped;
				}
			}
		}
	}
}
