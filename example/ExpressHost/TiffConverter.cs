// Example host that stands in for Kofax Express: its TIFF file type, writing a document as one multi-page TIFF.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Kofax.Eclipse.Base;

namespace ExpressHost
{
    public class TiffConverter : IDocumentOutputConverter, IExporterEx
    {
        /// <summary>
        /// Byte size of one value for each TIFF field type code 1 to 13, with slot 0 unused. Append
        /// uses it to tell whether a field's values fit in the 4-byte value slot of its directory
        /// entry.
        /// </summary>
        private static readonly int[] TypeSizes = { 0, 1, 1, 2, 4, 8, 1, 1, 2, 4, 8, 4, 8, 4 };

        /// <summary>"LZW" or "None".</summary>
        public string Compression = "LZW";

        public Guid Id { get { return new Guid("{2B1F36CB-D295-45c4-85CB-11D743DFDBE4}"); } }
        public string Name { get { return "TIFF"; } }
        public string Description { get { return "TIFF Image file"; } }
        public string DefaultExtension { get { return "tif"; } }
        public bool IsCustomizable { get { return true; } }

        public void DeserializeSettings(Stream input)
        {
            // Reads the single string that SerializeSettings writes. The reader leaves the host's
            // stream open, and exceptions other than end-of-stream pass to the caller.
            try { Compression = new BinaryReader(input, Encoding.UTF8, true).ReadString(); }
            catch (EndOfStreamException) { } // an empty stream keeps the default
        }

        public void SerializeSettings(Stream output)
        {
            using (BinaryWriter writer = new BinaryWriter(output, Encoding.UTF8, true))
                writer.Write(Compression);
        }

        /// <summary>
        /// The documents are not used; this shows the same dialog as the other overload.
        /// </summary>
        public void Setup(IDictionary<string, string> releaseData, List<IDocument> documents) { Setup(releaseData); }

        public void Setup(IDictionary<string, string> releaseData)
        {
            using (Form form = new Form { Text = "TIFF compression", FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false,
                MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(224, 84) })
            {
                ComboBox list = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(12, 12, 200, 21) };
                list.Items.AddRange(new object[] { "LZW", "None" });
                // Any stored value other than "None" is shown as LZW.
                list.SelectedItem = Compression == "None" ? "None" : "LZW";
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(56, 48) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(137, 48) };
                form.Controls.AddRange(new Control[] { list, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Cancel or closing the dialog keeps the previous compression.
                if (form.ShowDialog() == DialogResult.OK)
                    Compression = (string)list.SelectedItem;
            }
        }

        /// <summary>
        /// libgdiplus (Mono) has no SaveAdd, cannot save indexed images and ignores the compression (always none),
        /// so each page is drawn into a 24-bit bitmap, saved as a one-page TIFF, and the pages are chained into one file.
        /// </summary>
        public void Convert(IDocument document, string fileName)
        {
            // Save needs an encoder plus parameters, so this looks up the TIFF encoder by format
            // id.
            ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Tiff.Guid);
            using (EncoderParameters parameters = new EncoderParameters(1))
            using (MemoryStream output = new MemoryStream())
            {
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression,
                    (long)(Compression == "None" ? EncoderValue.CompressionNone : EncoderValue.CompressionLZW));
                // Offset in the output of the previous page's next-directory field. It stays 0 for
                // the first page, which Append leaves unpatched.
                int link = 0;
                for (int i = 1; i <= document.PageCount; i++)
                {
                    using (Image image = document.GetPage(i).GetImage())
                    using (Bitmap page = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb))
                    using (MemoryStream one = new MemoryStream())
                    {
                        // Resolution is copied only when both axes are positive; otherwise the new
                        // bitmap keeps its own default.
                        if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                            page.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                        using (Graphics graphics = Graphics.FromImage(page))
                        {
                            // The new 24-bit bitmap starts black, so clearing it to white makes
                            // transparent areas of PNG or GIF pages come out white.
                            graphics.Clear(Color.White);
                            graphics.DrawImage(image, 0, 0, image.Width, image.Height);
                        }
                        page.Save(one, codec, parameters);
                        link = Append(output, one.ToArray(), link);
                    }
                }
                // The file is written in one step; a document with no pages gives an empty file.
                File.WriteAllBytes(fileName, output.ToArray());
            }
        }

        /// <summary>Appends a one-page little-endian TIFF, shifting its offsets, after the page whose next-page link is at link.</summary>
        private static int Append(MemoryStream output, byte[] tiff, int link)
        {
            // Byte 0 'I' marks little-endian ("II") order. The offsets below are read with
            // BitConverter, which matches that order on a little-endian machine.
            if (tiff[0] != 'I')
                throw new NotSupportedException("Big-endian TIFF page.");
            // TIFF offsets are kept on even bytes. Padding makes the shift even, so even offsets
            // inside the page stay even after shifting.
            if (output.Length % 2 != 0)
                output.WriteByte(0);
            // Every offset in the page moves by the point where its bytes will start in the
            // output. If the output is already 10,000 bytes long, a directory at 8 moves to
            // 10,008.
            int shift = (int)output.Length;
            // Header bytes 4 to 7 hold the first directory's offset, and that directory starts
            // with its 2-byte entry count.
            int ifd = BitConverter.ToInt32(tiff, 4);
            int count = BitConverter.ToUInt16(tiff, ifd);
            for (int i = 0; i < count; i++)
            {
                // Each entry is 12 bytes: tag (2), type (2), value count (4), then either the
                // value itself or the offset of the values (4).
                int entry = ifd + 2 + 12 * i;
                int tag = BitConverter.ToUInt16(tiff, entry), n = BitConverter.ToInt32(tiff, entry + 4);
                // Values needing more than 4 bytes live elsewhere, and the slot holds their
                // offset. Three SHORTs (6 bytes) lie outside, while one LONG (4 bytes) fits
                // inline.
                bool outside = TypeSizes[BitConverter.ToUInt16(tiff, entry + 2)] * n > 4;
                // The offset array's position is read from the slot before that slot itself is
                // shifted below. This order matters: shifting the slot first would point the loop
                // outside the unshifted page bytes.
                if (tag == 273 || tag == 324) // strip or tile offsets, as LONGs
                    for (int j = 0, at = outside ? BitConverter.ToInt32(tiff, entry + 8) : entry + 8; j < n; j++)
                        Shift(tiff, at + 4 * j, shift);
                if (outside)
                    Shift(tiff, entry + 8, shift);
            }
            // The 4-byte next-directory field follows the last entry. Clearing it makes this page
            // end the chain until the next page is linked in.
            int next = ifd + 2 + 12 * count;
            Array.Clear(tiff, next, 4);
            // For the first page the shift is 0, and its header becomes the file header, already
            // pointing at its directory, so there is no link to patch.
            if (shift > 0)
            {
                output.Position = link;
                // Writes this page's absolute directory offset into the previous page's
                // next-directory field.
                output.Write(BitConverter.GetBytes(ifd + shift), 0, 4);
                output.Position = output.Length;
            }
            // The page's own 8-byte header is copied as well. For every page after the first it
            // lies unreferenced inside the file.
            output.Write(tiff, 0, tiff.Length);
            // Returns the absolute offset of this page's next-directory field, which becomes the
            // link for the next page. With a shift of 10,000, a directory at 8 and 15 entries,
            // this is 10,000 + 8 + 2 + 180 = 10,190.
            return shift + next;
        }

        private static void Shift(byte[] data, int at, int shift)
        {
            // Adds the shift to the 4-byte value at that position, in place in the page bytes.
            Array.Copy(BitConverter.GetBytes(BitConverter.ToInt32(data, at) + shift), 0, data, at, 4);
        }
    }
}
