// Stand-in for the Adobe PDF Library's .NET API (Datalogics.PDFL): the word finder, with only the
// members AnnotationEngine calls. Finding the words of a page and their positions is handed on to
// PdfPig.
using System.Collections.Generic;

namespace Datalogics.PDFL
{
    public enum WordFinderVersion
    {
        Latest
    }

    /// <summary>
    /// The word finder's settings as the caller sets them; PdfPig's word extraction has no use for
    /// them, so they are kept and not read.
    /// </summary>
    public class WordFinderConfig
    {
        public bool IgnoreCharGaps { get; set; }
        public bool IgnoreLineGaps { get; set; }
        public bool NoAnnots { get; set; }
        public bool NoEncodingGuess { get; set; }
        public bool UnknownToStdEnc { get; set; }
        public bool DisableTaggedPDF { get; set; }
        public bool NoXYSort { get; set; }
        public bool PreserveSpaces { get; set; }
        public bool NoLigatureExp { get; set; }
        public bool NoHyphenDetection { get; set; }
        public bool TrustNBSpace { get; set; }
        public bool NoExtCharOffset { get; set; }
        public bool NoStyleInfo { get; set; }
    }

    public class Word
    {
        internal Word(string text, IList<Quad> quads)
        {
            Text = text;
            Quads = quads;
        }

        public string Text { get; private set; }
        public IList<Quad> Quads { get; private set; }
    }

    public class WordFinder
    {
        private readonly Document document;

        public WordFinder(Document document, WordFinderVersion version, WordFinderConfig config)
        {
            this.document = document;
        }

        /// <summary>
        /// The words of the page (zero-based) in reading order, with no spaces in them, each with a
        /// quad around its glyphs.
        /// </summary>
        public IList<Word> GetWordList(int pageIndex)
        {
            List<Word> words = new List<Word>();
            using (UglyToad.PdfPig.PdfDocument pdf = UglyToad.PdfPig.PdfDocument.Open(document.Source))
            {
                foreach (UglyToad.PdfPig.Content.Word word in pdf.GetPage(pageIndex + 1).GetWords())
                {
                    UglyToad.PdfPig.Core.PdfRectangle box = word.BoundingBox;
                    Quad quad = new Quad(new Point(box.Left, box.Bottom), new Point(box.Right, box.Bottom), new Point(box.Left, box.Top), new Point(box.Right, box.Top));
                    words.Add(new Word(word.Text, new List<Quad> { quad }));
                }
            }
            return words;
        }
    }
}
