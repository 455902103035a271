// Stand-in for the Adobe PDF Library's .NET API (Datalogics.PDFL): the content elements (text,
// paths, forms), their graphics and text state, and the highlight and free-text annotations, with
// only the members AnnotationEngine calls. One writer turns the elements into PDF content
// operators for both a page and a form; PDFsharp holds the objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;

namespace Datalogics.PDFL
{
    public class Color
    {
        /// <summary>
        /// Red, green and blue, each from 0 to 1.
        /// </summary>
        public Color(double r, double g, double b)
        {
            R = r;
            G = g;
            B = b;
        }

        public double R { get; private set; }
        public double G { get; private set; }
        public double B { get; private set; }
    }

    public class GraphicState
    {
        public Color FillColor { get; set; }
        public Color StrokeColor { get; set; }
    }

    public class TextState
    {
        public double FontSize { get; set; }
    }

    public class Matrix
    {
        public Matrix() : this(1, 0, 0, 1, 0, 0)
        {
        }

        public Matrix(double a, double b, double c, double d, double h, double v)
        {
            A = a;
            B = b;
            C = c;
            D = d;
            H = h;
            V = v;
        }

        public double A { get; set; }
        public double B { get; set; }
        public double C { get; set; }
        public double D { get; set; }
        public double H { get; set; }
        public double V { get; set; }
    }

    /// <summary>
    /// A standard Type 1 font of that name.
    /// </summary>
    public class Font
    {
        public Font(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public abstract class Element
    {
    }

    public class TextRun
    {
        /// <summary>
        /// Keeps the matrix's values as they are now, so the caller may move the matrix on.
        /// </summary>
        public TextRun(string text, Font font, GraphicState graphicState, TextState textState, Matrix matrix)
        {
            Text = text;
            Font = font;
            FillColor = graphicState.FillColor;
            FontSize = textState.FontSize;
            Matrix = new Matrix(matrix.A, matrix.B, matrix.C, matrix.D, matrix.H, matrix.V);
        }

        internal string Text { get; private set; }
        internal Font Font { get; private set; }
        internal Color FillColor { get; private set; }
        internal double FontSize { get; private set; }
        internal Matrix Matrix { get; private set; }
    }

    public class Text : Element
    {
        internal readonly List<TextRun> Runs = new List<TextRun>();

        public void AddRun(TextRun run)
        {
            Runs.Add(run);
        }
    }

    [Flags]
    public enum PathPaintOpFlags
    {
        None = 0,
        Stroke = 1,
        Fill = 2
    }

    public class Path : Element
    {
        internal readonly List<Rect> Rects = new List<Rect>();

        public GraphicState GraphicState { get; set; }
        public PathPaintOpFlags PaintOp { get; set; }

        public void AddRect(Point lowerLeft, double width, double height)
        {
            Rects.Add(new Rect(lowerLeft.H, lowerLeft.V, lowerLeft.H + width, lowerLeft.V + height));
        }
    }

    public class Content
    {
        internal readonly List<Element> Elements = new List<Element>();

        public void AddElement(Element element)
        {
            Elements.Add(element);
        }
    }

    /// <summary>
    /// A form XObject of the content's elements. Its BBox is the page area they cover, so elements
    /// drawn in page coordinates land in place.
    /// </summary>
    public class Form : Element
    {
        private readonly List<Element> elements;
        /// <summary>
        /// A highlight's appearance multiplies its colour into the page, so the text stays readable.
        /// </summary>
        internal bool Multiply;

        public Form(Content content)
        {
            elements = new List<Element>(content.Elements);
        }

        internal PdfDictionary ToXObject(PdfDocument document)
        {
            List<Point> points = new List<Point>();
            foreach (Element element in elements)
            {
                if (element is Path)
                    points.AddRange(((Path)element).Rects.SelectMany(r => new[] { new Point(r.Left, r.Bottom), new Point(r.Right, r.Top) }));
                if (element is Text)
                    points.AddRange(((Text)element).Runs.Select(run => new Point(run.Matrix.H, run.Matrix.V)));
            }

            PdfDictionary form = new PdfDictionary(document);
            form.Elements.SetName("/Type", "/XObject");
            form.Elements.SetName("/Subtype", "/Form");
            form.Elements["/BBox"] = Rect.Around(points).ToPdfRectangle();
            PdfDictionary resources = new PdfDictionary(document);
            form.Elements["/Resources"] = resources;
            string prefix = "";
            if (Multiply)
            {
                PdfDictionary multiply = new PdfDictionary(document);
                multiply.Elements.SetName("/BM", "/Multiply");
                PdfDictionary states = new PdfDictionary(document);
                states.Elements["/GSMultiply"] = multiply;
                resources.Elements["/ExtGState"] = states;
                prefix = "/GSMultiply gs\n";
            }
            form.CreateStream(Document.Latin1.GetBytes(prefix + ContentWriter.Write(elements, resources)));
            document.Internals.AddObject(form);
            return form;
        }
    }

    /// <summary>
    /// Turns elements into content operators, adding the fonts they use to the resources.
    /// </summary>
    internal static class ContentWriter
    {
        internal static string Write(IEnumerable<Element> elements, PdfDictionary resources)
        {
            StringBuilder ops = new StringBuilder();
            foreach (Element element in elements)
            {
                Text text = element as Text;
                if (text != null)
                {
                    foreach (TextRun run in text.Runs)
                    {
                        Matrix m = run.Matrix;
                        ops.Append("BT\n/").Append(FontResource(run.Font, resources)).Append(' ').Append(Number(run.FontSize)).Append(" Tf\n")
                            .Append(ColorOperator(run.FillColor, "rg"))
                            .Append(Numbers(m.A, m.B, m.C, m.D, m.H, m.V)).Append(" Tm\n")
                            .Append(Literal(run.Text)).Append(" Tj\nET\n");
                    }
                }

                Path path = element as Path;
                if (path != null)
                {
                    GraphicState state = path.GraphicState ?? new GraphicState();
                    ops.Append("q\n").Append(ColorOperator(state.FillColor, "rg")).Append(ColorOperator(state.StrokeColor, "RG"));
                    foreach (Rect rect in path.Rects)
                        ops.Append(Numbers(rect.Left, rect.Bottom, rect.Width, rect.Height)).Append(" re\n");
                    bool fill = (path.PaintOp & PathPaintOpFlags.Fill) != 0;
                    bool stroke = (path.PaintOp & PathPaintOpFlags.Stroke) != 0;
                    ops.Append(fill && stroke ? "B" : fill ? "f" : stroke ? "S" : "n").Append("\nQ\n");
                }
            }
            return ops.ToString();
        }

        private static string FontResource(Font font, PdfDictionary resources)
        {
            PdfDictionary fonts = resources.Elements.GetDictionary("/Font");
            if (fonts == null)
            {
                fonts = new PdfDictionary();
                resources.Elements["/Font"] = fonts;
            }
            string name = "F" + font.Name;
            if (!fonts.Elements.ContainsKey("/" + name))
            {
                PdfDictionary standard = new PdfDictionary();
                standard.Elements.SetName("/Type", "/Font");
                standard.Elements.SetName("/Subtype", "/Type1");
                standard.Elements.SetName("/BaseFont", "/" + font.Name);
                standard.Elements.SetName("/Encoding", "/WinAnsiEncoding");
                fonts.Elements["/" + name] = standard;
            }
            return name;
        }

        private static string ColorOperator(Color color, string op)
        {
            return color == null ? "" : Numbers(color.R, color.G, color.B) + " " + op + "\n";
        }

        private static string Number(double value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        private static string Numbers(params double[] values)
        {
            return string.Join(" ", values.Select(Number));
        }

        private static string Literal(string text)
        {
            StringBuilder literal = new StringBuilder("(");
            foreach (char c in text)
            {
                if (c == '(' || c == ')' || c == '\\')
                    literal.Append('\\');
                // Characters above 255 are written as '?' in this stub, so text outside Latin-1 is
                // lost, whereas the library can write any character its font covers.
                literal.Append(c > 255 ? '?' : c);
            }
            return literal.Append(')').ToString();
        }
    }

    public abstract class Annotation
    {
        protected readonly PdfDictionary Dictionary;
        private readonly PdfDocument document;

        protected Annotation(Page page, string subtype, Rect rect)
        {
            document = page.PdfPage.Owner;
            Dictionary = new PdfDictionary(document);
            Dictionary.Elements.SetName("/Type", "/Annot");
            Dictionary.Elements.SetName("/Subtype", subtype);
            Dictionary.Elements["/Rect"] = rect.ToPdfRectangle();
            Dictionary.Elements.SetInteger("/F", 4);
            document.Internals.AddObject(Dictionary);
            PdfArray annotations = page.PdfPage.Elements.GetArray("/Annots");
            if (annotations == null)
            {
                annotations = new PdfArray(document);
                page.PdfPage.Elements["/Annots"] = annotations;
            }
            annotations.Elements.Add(Dictionary.Reference);
        }

        public Form NormalAppearance
        {
            set
            {
                PdfDictionary appearance = new PdfDictionary(document);
                appearance.Elements.SetReference("/N", value.ToXObject(document));
                Dictionary.Elements["/AP"] = appearance;
            }
        }
    }

    public class HighlightAnnotation : Annotation
    {
        private readonly IList<Quad> quads;
        private Color color;

        public HighlightAnnotation(Page page, IList<Quad> quads)
            : base(page, "/Highlight", Rect.Around(quads.SelectMany(q => q.Corners)))
        {
            this.quads = quads;
            // QuadPoints take each quad's corners as top-left, top-right, bottom-left, bottom-right.
            Dictionary.Elements["/QuadPoints"] = new PdfArray(null, quads
                .SelectMany(q => new[] { q.TopLeft, q.TopRight, q.BottomLeft, q.BottomRight })
                .SelectMany(p => new PdfItem[] { new PdfReal(p.H), new PdfReal(p.V) }).ToArray());
        }

        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                Dictionary.Elements["/C"] = new PdfArray(null, new PdfReal(value.R), new PdfReal(value.G), new PdfReal(value.B));
            }
        }

        /// <summary>
        /// A form that fills each quad in the annotation's colour.
        /// </summary>
        public Form GenerateAppearance()
        {
            Content content = new Content();
            foreach (Quad quad in quads)
            {
                Rect bounds = Rect.Around(quad.Corners);
                Path path = new Path();
                path.GraphicState = new GraphicState { FillColor = color };
                path.PaintOp = PathPaintOpFlags.Fill;
                path.AddRect(new Point(bounds.Left, bounds.Bottom), bounds.Width, bounds.Height);
                content.AddElement(path);
            }
            Form form = new Form(content);
            form.Multiply = true;
            return form;
        }
    }

    public class FreeTextAnnotation : Annotation
    {
        public FreeTextAnnotation(Page page, Rect rect, string contents)
            : base(page, "/FreeText", rect)
        {
            Dictionary.Elements.SetString("/Contents", contents);
            Dictionary.Elements.SetString("/DA", "/Helv 10 Tf 0 g");
        }
    }
}
