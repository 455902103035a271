// Stand-in for the Adobe PDF Library's .NET API (Datalogics.PDFL), which no registry serves: the
// library scope, documents, pages, bookmarks and the plain geometry types, with only the members
// AnnotationEngine calls. Opening, changing and writing a PDF are handed on to PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.IO;

namespace Datalogics.PDFL
{
    /// <summary>
    /// The scope every library call runs in; PDFsharp needs no set-up, so it holds nothing.
    /// </summary>
    public class Library : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public enum SaveFlags
    {
        Full
    }

    public class Document : IDisposable
    {
        internal static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        internal readonly PdfDocument Pdf;
        /// <summary>
        /// The bytes the document was opened from, which the word finder reads.
        /// </summary>
        internal readonly byte[] Source;

        public Document(string path) : this(File.ReadAllBytes(path))
        {
        }

        public Document(Stream stream) : this(ReadAll(stream))
        {
        }

        private Document(byte[] bytes)
        {
            Source = bytes;
            Pdf = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify);
        }

        private static byte[] ReadAll(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        public int NumPages
        {
            get { return Pdf.PageCount; }
        }

        public Page GetPage(int pageIndex)
        {
            return new Page(Pdf.Pages[pageIndex]);
        }

        public Bookmark BookmarkRoot
        {
            get { return new Bookmark(this, Pdf.Internals.Catalog.Elements.GetDictionary("/Outlines") ?? new PdfDictionary(), true); }
        }

        /// <summary>
        /// The empty text the engine sets removes the document's XMP metadata when it is saved.
        /// </summary>
        public string XMPMetadata
        {
            set { removeMetadata = value.Length == 0; }
        }

        private bool removeMetadata;

        public void SetInfo(string key, string value)
        {
            Pdf.Info.Elements.SetString("/" + key, value);
        }

        /// <summary>
        /// PDFsharp writes its own name into the Producer, and its own XMP metadata, when it saves.
        /// Both are put back as they were set, in place in the saved file so that no offset moves:
        /// the Producer is padded with spaces to the length of PDFsharp's longer text, and the
        /// catalog's reference to the metadata is blanked out.
        /// </summary>
        public void Save(SaveFlags flags, string path)
        {
            string producer = Pdf.Info.Elements.GetString("/Producer");
            Pdf.Save(path);
            string saved = Latin1.GetString(File.ReadAllBytes(path));
            StringBuilder fixedUp = new StringBuilder(saved);
            int producerAt = saved.IndexOf("/Producer(", StringComparison.Ordinal);
            if (producer.Length > 0 && producerAt >= 0)
            {
                int start = producerAt + "/Producer".Length, end = start + 1;
                for (int depth = 1; depth > 0; end++)
                {
                    if (saved[end] == '\\')
                        end++;
                    else
                        depth += saved[end] == '(' ? 1 : saved[end] == ')' ? -1 : 0;
                }
                fixedUp.Remove(start, end - start).Insert(start, new PdfString(producer).ToString().PadRight(end - start));
            }
            if (removeMetadata)
            {
                string reference = "/Metadata " + Pdf.Internals.Catalog.Elements.GetReference("/Metadata").ObjectNumber + " 0 R";
                int at = saved.IndexOf(reference, StringComparison.Ordinal);
                fixedUp.Remove(at, reference.Length).Insert(at, new string(' ', reference.Length));
            }
            File.WriteAllBytes(path, Latin1.GetBytes(fixedUp.ToString()));
        }

        public void Close()
        {
            Pdf.Dispose();
        }

        public void Dispose()
        {
            Pdf.Dispose();
        }
    }

    public class Page
    {
        internal readonly PdfPage PdfPage;

        internal Page(PdfPage pdfPage)
        {
            PdfPage = pdfPage;
            Content = new Content();
        }

        /// <summary>
        /// The elements added since the last UpdateContent.
        /// </summary>
        public Content Content { get; private set; }

        /// <summary>
        /// The MediaBox where the page has no CropBox.
        /// </summary>
        public Rect CropBox
        {
            get
            {
                PdfRectangle box = PdfPage.Elements.ContainsKey("/CropBox") ? PdfPage.CropBox : PdfPage.MediaBox;
                return new Rect(box.X1, box.Y1, box.X2, box.Y2);
            }
        }

        /// <summary>
        /// Writes the added elements after the page's own content, which is wrapped in q/Q so that
        /// its graphics state can't move them.
        /// </summary>
        public void UpdateContent()
        {
            string added = ContentWriter.Write(Content.Elements, PdfPage.Resources);
            byte[] old = ContentReader.ReadContent(PdfPage).ToContent();
            byte[] all = Document.Latin1.GetBytes("q\n" + Document.Latin1.GetString(old) + "\nQ\n" + added);
            PdfPage.Contents.ReplaceContent(ContentReader.ReadContent(all));
            Content = new Content();
        }
    }

    public class Bookmark
    {
        private readonly Document document;
        private readonly PdfDictionary item;
        private readonly bool root;

        internal Bookmark(Document document, PdfDictionary item, bool root)
        {
            this.document = document;
            this.item = item;
            this.root = root;
        }

        public string Title
        {
            get { return item.Elements.GetString("/Title"); }
            set { item.Elements.SetString("/Title", value); }
        }

        public Bookmark FirstChild
        {
            get { return Wrap(item.Elements.GetDictionary("/First")); }
        }

        public Bookmark Next
        {
            get { return root ? null : Wrap(item.Elements.GetDictionary("/Next")); }
        }

        /// <summary>
        /// Null for the root and for an entry whose destination (/Dest, or the /D of a GoTo
        /// action) is not an explicit page destination.
        /// </summary>
        public ViewDestination ViewDestination
        {
            get
            {
                if (root)
                    return null;
                PdfArray destination = item.Elements.GetArray("/Dest");
                PdfDictionary action = item.Elements.GetDictionary("/A");
                if (destination == null && action != null)
                    destination = action.Elements.GetArray("/D");
                if (destination == null || destination.Elements.Count == 0)
                    return null;
                PdfSharp.Pdf.Advanced.PdfReference page = destination.Elements[0] as PdfSharp.Pdf.Advanced.PdfReference;
                for (int index = 0; page != null && index < document.Pdf.PageCount; index++)
                {
                    if (ReferenceEquals(document.Pdf.Pages[index].Reference, page))
                        return new ViewDestination(index);
                }
                return null;
            }
        }

        private Bookmark Wrap(PdfDictionary dictionary)
        {
            return dictionary == null ? null : new Bookmark(document, dictionary, false);
        }
    }

    public class ViewDestination
    {
        internal ViewDestination(int pageNumber)
        {
            PageNumber = pageNumber;
        }

        /// <summary>
        /// Zero-based.
        /// </summary>
        public int PageNumber { get; private set; }
    }

    public class Rect
    {
        internal Rect(double left, double bottom, double right, double top)
        {
            Left = left;
            Bottom = bottom;
            Right = right;
            Top = top;
        }

        /// <summary>
        /// X is the left and Y the bottom, in PDF space where y grows upward.
        /// </summary>
        public Rect(System.Drawing.Rectangle rectangle)
            : this(rectangle.X, rectangle.Y, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height)
        {
        }

        public double Left { get; private set; }
        public double Bottom { get; private set; }
        public double Right { get; private set; }
        public double Top { get; private set; }
        public double Width { get { return Right - Left; } }
        public double Height { get { return Top - Bottom; } }

        /// <summary>
        /// The smallest rectangle around the points; an empty one at 0,0 when there are none.
        /// </summary>
        internal static Rect Around(IEnumerable<Point> points)
        {
            List<Point> all = points.ToList();
            if (all.Count == 0)
                return new Rect(0, 0, 0, 0);
            return new Rect(all.Min(p => p.H), all.Min(p => p.V), all.Max(p => p.H), all.Max(p => p.V));
        }

        internal PdfRectangle ToPdfRectangle()
        {
            return new PdfRectangle(new PdfSharp.Drawing.XPoint(Left, Bottom), new PdfSharp.Drawing.XPoint(Right, Top));
        }
    }

    public class Point
    {
        public Point(double h, double v)
        {
            H = h;
            V = v;
        }

        public double H { get; private set; }
        public double V { get; private set; }
    }

    public class Quad
    {
        public Quad(Point bottomLeft, Point bottomRight, Point topLeft, Point topRight)
        {
            BottomLeft = bottomLeft;
            BottomRight = bottomRight;
            TopLeft = topLeft;
            TopRight = topRight;
        }

        public Point BottomLeft { get; private set; }
        public Point BottomRight { get; private set; }
        public Point TopLeft { get; private set; }
        public Point TopRight { get; private set; }

        internal IEnumerable<Point> Corners
        {
            get { return new Point[] { BottomLeft, BottomRight, TopLeft, TopRight }; }
        }
    }
}
