// Plain stand-in for UtilComLibraryLib.RedactHelperClass, a COM redaction helper that can't be had
// here, with only the members PdfAnnotationEngine.ApplyRedactions calls. The PDF work is handed on
// to PDFsharp. It removes whole text-showing operators whose text starts inside a redaction's box
// and paints the boxes; splitting a text run at the glyph level is outside what it does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;

namespace UtilComLibraryLib
{
    public class RedactHelperClass
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        /// <summary>
        /// The text start is placed by the text matrix, while a box comes from the glyph outlines,
        /// which begin a little to the right of and above it and are rounded to whole points; this
        /// margin on the left and bottom edges lets the start of the word in the box count as inside.
        /// </summary>
        private const double Margin = 2.0;
        private readonly List<Box> boxes = new List<Box>();
        private PdfDocument document;

        private class Box
        {
            internal int Page;
            internal double Left, Bottom, Right, Top;
            internal bool White;
            internal string Label;
        }

        /// <summary>
        /// Kept as given.
        /// </summary>
        public string Options { get; set; }

        public void LibraryInit()
        {
        }

        public void LibraryUnload()
        {
            document = null;
            boxes.Clear();
        }

        public void LoadDocument(string path)
        {
            document = PdfReader.Open(path, PdfDocumentOpenMode.Modify);
        }

        /// <summary>
        /// The page is zero-based; the points are the quad's bottom-left, bottom-right, top-left and
        /// top-right in PDF points. white is 1 for a white box; the label is drawn by the caller.
        /// </summary>
        public void CreateRedaction(int page, int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4, int white, string label)
        {
            boxes.Add(new Box
            {
                Page = page,
                Left = new[] { x1, x2, x3, x4 }.Min(),
                Bottom = new[] { y1, y2, y3, y4 }.Min(),
                Right = new[] { x1, x2, x3, x4 }.Max(),
                Top = new[] { y1, y2, y3, y4 }.Max(),
                White = white == 1,
                Label = label
            });
        }

        public void ApplyRedactions()
        {
            foreach (IGrouping<int, Box> pageBoxes in boxes.GroupBy(b => b.Page))
            {
                PdfPage page = document.Pages[pageBoxes.Key];
                CSequence kept = RemoveText(ContentReader.ReadContent(page), pageBoxes.ToList());
                StringBuilder paint = new StringBuilder();
                foreach (Box box in pageBoxes)
                    paint.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "q {0} rg {1} {2} {3} {4} re f Q\n",
                        box.White ? "1 1 1" : "0 0 0", box.Left, box.Bottom, box.Right - box.Left, box.Top - box.Bottom);
                string all = "q\n" + Latin1.GetString(kept.ToContent()) + "\nQ\n" + paint;
                page.Contents.ReplaceContent(ContentReader.ReadContent(Latin1.GetBytes(all)));
            }
        }

        public void SaveDocument(string path)
        {
            document.Save(path);
        }

        /// <summary>
        /// Follows the current transformation and text matrices to the point where each text-showing
        /// operator starts, and drops those that start inside a box. A dropped ' or " still moves to
        /// the next line.
        /// </summary>
        private static CSequence RemoveText(CSequence content, List<Box> pageBoxes)
        {
            CSequence kept = new CSequence();
            double[] ctm = Identity(), textMatrix = Identity(), lineMatrix = Identity();
            Stack<double[]> saved = new Stack<double[]>();
            double leading = 0;
            foreach (CObject item in content)
            {
                COperator op = item as COperator;
                if (op == null)
                {
                    kept.Add(item);
                    continue;
                }

                double[] n = op.Operands.Select(o => o is CInteger ? ((CInteger)o).Value : o is CReal ? ((CReal)o).Value : 0.0).ToArray();
                switch (op.Name)
                {
                    case "q": saved.Push(ctm); break;
                    case "Q": if (saved.Count > 0) ctm = saved.Pop(); break;
                    case "cm": ctm = Multiply(n, ctm); break;
                    case "BT": textMatrix = lineMatrix = Identity(); break;
                    case "Tm": textMatrix = lineMatrix = n; break;
                    case "TL": leading = n[0]; break;
                    case "TD":
                    case "Td":
                        if (op.Name == "TD")
                            leading = -n[1];
                        textMatrix = lineMatrix = Multiply(new[] { 1, 0, 0, 1, n[0], n[1] }, lineMatrix);
                        break;
                    case "T*":
                    case "'":
                    case "\"":
                        textMatrix = lineMatrix = Multiply(new[] { 1, 0, 0, 1, 0, -leading }, lineMatrix);
                        break;
                }

                if (op.Name == "Tj" || op.Name == "TJ" || op.Name == "'" || op.Name == "\"")
                {
                    double[] start = Multiply(textMatrix, ctm);
                    if (pageBoxes.Any(b => start[4] >= b.Left - Margin && start[4] < b.Right && start[5] >= b.Bottom - Margin && start[5] <= b.Top))
                    {
                        if (op.Name != "Tj" && op.Name != "TJ")
                            kept.Add(OpCodes.OperatorFromName("T*"));
                        continue;
                    }
                }
                kept.Add(op);
            }
            return kept;
        }

        private static double[] Identity()
        {
            return new double[] { 1, 0, 0, 1, 0, 0 };
        }

        /// <summary>
        /// The product of two PDF matrices [a b c d e f], the first applied first.
        /// </summary>
        private static double[] Multiply(double[] m, double[] n)
        {
            return new[]
            {
                m[0] * n[0] + m[1] * n[2], m[0] * n[1] + m[1] * n[3],
                m[2] * n[0] + m[3] * n[2], m[2] * n[1] + m[3] * n[3],
                m[4] * n[0] + m[5] * n[2] + n[4], m[4] * n[1] + m[5] * n[3] + n[5]
            };
        }
    }
}
