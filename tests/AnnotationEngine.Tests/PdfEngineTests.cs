using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AnnotationEngine.API.Phrase;
using AnnotationEngine.API.Types;
using AnnotationEngine.Domain.Engine;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig.Annotations;
using Xunit;
using Quad = Datalogics.PDFL.Quad;

namespace AnnotationEngine.Tests
{
    public class PdfEngineTests
    {
        private static readonly string[] HelloSecretWorld = { "Hello", "secret", "world" };

        /// <summary>
        /// The document goes through a temp file, so FileName names a real file.
        /// </summary>
        private static PdfAnnotationEngine Loaded(byte[] pdf, params PageModification[] modifications)
        {
            PdfAnnotationEngine engine = Fixtures.PdfEngine();
            engine.LoadFromFile(Fixtures.TempFile(pdf));
            engine.PageModifications = modifications.ToList();
            return engine;
        }

        private static IList<Redaction> Find(PdfAnnotationEngine engine, string phrase, int page = 1)
        {
            IPhraseEngine phraseEngine = AnnotationEngineRepository.NewPhraseHandler(FileType.PDF);
            return phraseEngine.FindExact(engine, phrase, page);
        }

        /// <summary>
        /// The caller disposes the opened document.
        /// </summary>
        private static UglyToad.PdfPig.PdfDocument Saved(PdfAnnotationEngine engine)
        {
            string output = Path.GetTempFileName();
            engine.SaveToFile(output);
            return UglyToad.PdfPig.PdfDocument.Open(output);
        }

        [Fact]
        public void LoadGivesTheNumberOfPages()
        {
            byte[] pdf = Fixtures.Pdf(HelloSecretWorld, HelloSecretWorld);
            PdfAnnotationEngine fromFile = Fixtures.PdfEngine();
            fromFile.LoadFromFile(Fixtures.TempFile(pdf));
            PdfAnnotationEngine fromStream = Fixtures.PdfEngine();
            fromStream.LoadFromStream(pdf);

            Assert.Equal(2, fromFile.NumberOfPages);
            Assert.Equal(2, fromStream.NumberOfPages);
            // Loading again replaces the document and its page count.
            fromFile.LoadFromStream(Fixtures.Pdf(HelloSecretWorld));
            Assert.Equal(1, fromFile.NumberOfPages);
        }

        [Fact]
        public void LoadFailsWithoutADocumentOrWithAFileThatIsNoPdf()
        {
            Assert.Throws<IOException>(() => Fixtures.PdfEngine().NumberOfPages);

            PdfAnnotationEngine engine = Fixtures.PdfEngine();
            // Loading a file that is not a PDF does not fail until the document is used, and then
            // the error is ApplicationException.
            engine.LoadFromFile(Fixtures.TempFile(Encoding.ASCII.GetBytes("not a pdf")));
            ApplicationException error = Assert.Throws<ApplicationException>(() => engine.NumberOfPages);
            Assert.Equal(Literals.FailedToLoadPDFLDocFromFile, error.Message);
        }

        [Fact]
        public void FindExactIgnoresCaseSpacesAndPunctuation()
        {
            PdfAnnotationEngine engine = Loaded(Fixtures.Pdf(new[] { "Hello", "Secret", "World,", "again" }));

            // Case, spacing and punctuation are ignored, and a match across two words gives one
            // quad per word.
            Redaction found = Assert.Single(Find(engine, "secret-WORLD!"));
            Assert.Equal(2, found.Quads.Count);
            Assert.True(found.Quads[0].BottomLeft.H >= 152 && found.Quads[1].TopRight.H <= 310);
            Assert.Empty(Find(engine, "missing"));
            // An empty phrase matches nothing.
            Assert.Empty(Find(engine, ""));

            PdfAnnotationEngine numbered = Loaded(Fixtures.Pdf(new[] { "Page", "2", "of", "3" }));
            // The PageNumber group matches the page's own number, "2" here, even though its
            // pattern says 1. All four words are therefore matched.
            Assert.Equal(4, Find(numbered, "Page (?<PageNumber>(1)) of 3").Single().Quads.Count);
        }

        [Fact]
        public void FindExactReturnsEachPlaceThePhraseStands()
        {
            PdfAnnotationEngine engine = Loaded(Fixtures.Pdf(new[] { "one", "two", "one", "two" }));

            IList<Redaction> found = Find(engine, "one two");

            Assert.Equal(2, found.Count);
            // The second match begins to the right of where the first one ends.
            Assert.True(found[1].Quads[0].BottomLeft.H > found[0].Quads[1].TopRight.H);
        }

        [Fact]
        public void SaveToFileAddsAYellowHighlightAndTheStamps()
        {
            PageModification first = new PageModification { PageNumber = 1 };
            // No colour is given, so the yellow of [1 1 0.25] is the default.
            first.Highlights.Add(new Highlight { BoundingBox = new System.Drawing.Rectangle(70, 690, 60, 20) });
            first.Highlights.Add(new Highlight { BoundingBox = new System.Drawing.Rectangle(150, 690, 60, 20) });
            first.Header = new Stamp { Left = "HeadLeft", Middle = "HeadMiddle", Right = "HeadRight" };
            first.Footer = new Stamp { Left = "FootLeft" };
            PdfAnnotationEngine engine = Loaded(Fixtures.Pdf(HelloSecretWorld, HelloSecretWorld), first);

            using (UglyToad.PdfPig.PdfDocument saved = Saved(engine))
            {
                UglyToad.PdfPig.Content.Page page = saved.GetPage(1);
                // Both highlight boxes on the page go into one annotation with two sets of quad
                // points.
                Annotation highlight = Assert.Single(page.GetAnnotations());
                Assert.Equal(AnnotationType.Highlight, highlight.Type);
                Assert.Equal(2, highlight.QuadPoints.Count);
                Assert.Equal("[ 1, 1, 0.25 ]", highlight.AnnotationDictionary.Data["C"].ToString());
                Assert.Empty(saved.GetPage(2).GetAnnotations());

                var words = page.GetWords().ToDictionary(w => w.Text, w => w.BoundingBox);
                // The header sits within 20 points of the top and its three parts run left to
                // right. The footer sits within 25 points of the bottom.
                Assert.True(words["HeadLeft"].Bottom > page.Height - 20 && words["HeadMiddle"].Left > words["HeadLeft"].Right && words["HeadRight"].Left > words["HeadMiddle"].Right);
                Assert.True(words["FootLeft"].Top < 25);
                // Only page 1 has a modification, so page 2 gets no stamps.
                Assert.DoesNotContain(saved.GetPage(2).GetWords(), w => w.Text.StartsWith("Head"));
            }
        }

        [Fact]
        public void SaveToFileLabelsRedactionsRenamesTheirBookmarksAndSetsTheMetadata()
        {
            PdfAnnotationEngine engine = Loaded(Fixtures.Pdf(HelloSecretWorld, HelloSecretWorld));
            Redaction redaction = Find(engine, "secret").Single();
            redaction.Label = "CLASSIFIED";
            PageModification first = new PageModification { PageNumber = 1 };
            first.Redactions.Add(redaction);
            engine.PageModifications = new List<PageModification> { first };
            string output = Path.GetTempFileName();

            engine.SaveToFile(output);

            PdfSharp.Pdf.PdfDocument pdf = PdfReader.Open(output, PdfDocumentOpenMode.Import);
            PdfSharp.Pdf.PdfDictionary freeText = pdf.Pages[0].Elements.GetArray("/Annots").Elements.OfType<PdfSharp.Pdf.Advanced.PdfReference>()
                .Select(r => (PdfSharp.Pdf.PdfDictionary)r.Value).Single(a => a.Elements.GetName("/Subtype") == "/FreeText");
            string appearance = Encoding.ASCII.GetString(freeText.Elements.GetDictionary("/AP").Elements.GetDictionary("/N").Stream.UnfilteredValue);
            // The label is drawn in the FreeText appearance stream with a black fill.
            Assert.Contains("(CLASSIFIED) Tj", appearance);
            Assert.Contains("0 0 0 rg", appearance);

            using (UglyToad.PdfPig.PdfDocument saved = UglyToad.PdfPig.PdfDocument.Open(output))
            {
                saved.TryGetBookmarks(out UglyToad.PdfPig.Outline.Bookmarks bookmarks);
                // Only the first bookmark is renamed; the second keeps its title.
                Assert.Equal(new[] { string.Format(Literals.BookMarkNameChange, 1), "Bookmark 2" }, bookmarks.GetNodes().Select(b => b.Title));
                Assert.Equal("RALNEVAN", saved.Information.Author);
                Assert.Equal("Datalogics", saved.Information.Producer);
                // Author and producer are set to fixed values and no XMP metadata is written.
                Assert.False(saved.TryGetXmpMetadata(out _));
            }
        }

        [Fact]
        public void SaveToStreamReturnsTheDocumentWithItsChanges()
        {
            PdfAnnotationEngine engine = Fixtures.PdfEngine();
            engine.LoadFromStream(Fixtures.Pdf(HelloSecretWorld));
            PageModification first = new PageModification { PageNumber = 1, Footer = new Stamp { Middle = "StreamFooter" } };
            engine.PageModifications = new List<PageModification> { first };

            using (UglyToad.PdfPig.PdfDocument saved = UglyToad.PdfPig.PdfDocument.Open(engine.SaveToStream()))
                Assert.Contains(saved.GetPage(1).GetWords(), w => w.Text == "StreamFooter");

            PdfAnnotationEngine fromFile = Loaded(Fixtures.Pdf(HelloSecretWorld), first);
            string source = fromFile.FileName;
            fromFile.SaveToStream();
            // Saving to a stream leaves the source file in place.
            Assert.True(File.Exists(source));
        }

        [Fact]
        public void RedactionRemovesThePhrasesTextAndPaintsItsBox()
        {
            PdfAnnotationEngine engine = Loaded(Fixtures.Pdf(HelloSecretWorld, new[] { "white", "out" }));
            Redaction black = Find(engine, "secret").Single();
            // The page 1 redaction keeps the default black; the page 2 redaction is set to white.
            Redaction white = Find(engine, "out", 2).Single();
            white.RedactionColor = System.Drawing.Color.White;
            engine.PageModifications = new List<PageModification>
            {
                new PageModification { PageNumber = 1, Redactions = new List<Redaction> { black } },
                new PageModification { PageNumber = 2, Redactions = new List<Redaction> { white } }
            };

            using (UglyToad.PdfPig.PdfDocument saved = Saved(engine))
            {
                // The redacted words are removed from the text, not just covered.
                Assert.Equal(new[] { "Hello", "world" }, saved.GetPage(1).GetWords().Select(w => w.Text));
                Assert.Equal(new[] { "white" }, saved.GetPage(2).GetWords().Select(w => w.Text));
                AssertPainted(saved.GetPage(1), black.Quads.Single(), 0);
                AssertPainted(saved.GetPage(2), white.Quads.Single(), 1);
            }
        }

        /// <summary>
        /// Looks for a filled path in the given grey that covers the quad, with 1 point of slack on
        /// each side.
        /// </summary>
        private static void AssertPainted(UglyToad.PdfPig.Content.Page page, Quad quad, double grey)
        {
            Assert.Contains(page.Paths, path =>
            {
                UglyToad.PdfPig.Core.PdfRectangle? box = path.GetBoundingRectangle();
                var rgb = path.FillColor.ToRGBValues();
                return path.IsFilled && rgb.r == grey && rgb.g == grey && rgb.b == grey
                    && box.Value.Left <= quad.BottomLeft.H + 1 && box.Value.Right >= quad.TopRight.H - 1
                    && box.Value.Bottom <= quad.BottomLeft.V + 1 && box.Value.Top >= quad.TopRight.V - 1;
            });
        }
    }
}
