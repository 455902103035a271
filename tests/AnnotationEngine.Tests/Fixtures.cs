using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using AnnotationEngine.Domain.Engine;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;

namespace AnnotationEngine.Tests
{
    /// <summary>
    /// Engines created behind the licence check, which refuses here: the object is made without
    /// its constructor and given the fields the constructor sets before CheckLicense.
    /// </summary>
    internal static class Fixtures
    {
        internal static PdfAnnotationEngine PdfEngine()
        {
            return Behind<PdfAnnotationEngine>("_fileName", "", "_password", "", "_warnings", "");
        }

        internal static ImageAnnotationEngine ImageEngine()
        {
            return Behind<ImageAnnotationEngine>("_fileName", "", "_useEmbeddedColorManagement", true, "_warnings", "");
        }

        private static T Behind<T>(params object[] fieldsAndValues)
        {
            object engine = FormatterServices.GetUninitializedObject(typeof(T));
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
                typeof(T).GetField((string)fieldsAndValues[i], BindingFlags.NonPublic | BindingFlags.Instance).SetValue(engine, fieldsAndValues[i + 1]);
            return (T)engine;
        }

        /// <summary>
        /// An A4 PDF (PDFsharp gives it XMP metadata) whose pages show the given words in Helvetica 12, one text
        /// operator a word, 80 points apart from x 72 on the line y 700; each page has a bookmark
        /// "Bookmark n" to it.
        /// </summary>
        internal static byte[] Pdf(params string[][] pages)
        {
            PdfDocument document = new PdfDocument();
            for (int p = 0; p < pages.Length; p++)
            {
                PdfPage page = document.AddPage();
                PdfDictionary font = new PdfDictionary(document);
                font.Elements.SetName("/Type", "/Font");
                font.Elements.SetName("/Subtype", "/Type1");
                font.Elements.SetName("/BaseFont", "/Helvetica");
                PdfDictionary fonts = new PdfDictionary(document);
                fonts.Elements["/F1"] = font;
                page.Resources.Elements["/Font"] = fonts;
                StringBuilder content = new StringBuilder();
                for (int w = 0; w < pages[p].Length; w++)
                    content.Append("BT /F1 12 Tf ").Append(72 + 80 * w).Append(" 700 Td (").Append(pages[p][w]).Append(") Tj ET\n");
                page.Contents.ReplaceContent(ContentReader.ReadContent(Encoding.ASCII.GetBytes(content.ToString())));
                document.Outlines.Add("Bookmark " + (p + 1), page);
            }

            MemoryStream stream = new MemoryStream();
            document.Save(stream);
            return stream.ToArray();
        }

        internal static string TempFile(byte[] bytes)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, bytes);
            return path;
        }
    }
}
