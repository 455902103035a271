using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using AnnotationEngine;
using AnnotationEngine.API.Engine;
using AnnotationEngine.API.Types;
using Datalogics.PDFL;
using UtilComLibraryLib;
using Point = Datalogics.PDFL.Point;
using Redaction = AnnotationEngine.API.Types.Redaction;

namespace AnnotationEngine.Domain.Engine
{
    /// <summary>
    /// Engine that loads a PDF from a path or from bytes and writes redactions, label text,
    /// highlights, header and footer stamps and bookmark renames in one pass when saving. The
    /// constructor runs the licence check, so creating an engine throws when the licence is not
    /// valid.
    /// </summary>
    public class PdfAnnotationEngine : ICoordAnnotationEngine
    {
        #region Constructor
        public PdfAnnotationEngine()
        {
            _fileName = string.Empty;
            _password = string.Empty;
            _warnings = string.Empty;
            // Checked before any document is loaded, so an invalid licence stops the engine from
            // being used at all.
            LicenseManager.CheckLicense();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Every save walks this list, so it must be set and not null before SaveToFile or
        /// SaveToStream is called. Page numbers in it are one-based.
        /// </summary>
        public IList<PageModification> PageModifications
        {
            get { return _pageModifications; }
            set { _pageModifications = value; }
        }
        
        public string FileName
        {
            get { return _fileName; }
        }
        
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        
        /// <summary>
        /// Each read opens a library session, loads the document, counts its pages and closes it
        /// again, so repeated reads are costly. No count is kept between reads.
        /// </summary>
        public int NumberOfPages
        {
            get
            {
                int pdfPageCount = 0;

                using (new Datalogics.PDFL.Library())
                {
                    Document apdflDocument = null;

                    // The stream marker in _fileName means the bytes are the source, so a real
                    // path is only used when the name is neither empty nor that marker.
                    if (_fileName != string.Empty && _fileName != Literals.StreamStatus)
                        apdflDocument = LoadIntoPDFLFromFile(apdflDocument);
                    else if (_stream != null)
                        apdflDocument = LoadIntoPDFLFromStream(apdflDocument);

                    // Throws an IOException when neither a path nor bytes have been loaded.
                    FileContentLoadedRequired(apdflDocument);

                    pdfPageCount = apdflDocument.NumPages;

                    apdflDocument.Close();
                    apdflDocument.Dispose();
                }

                return pdfPageCount;
            }
        }

        public int PageWidth
        {
            get { return 0; } //PDF Doesn't have pages with width, Image has so will ruturn 0 for PDF
        }

        public int PageHeight
        {
            get { return 0; } //PDF Doesn't have pages with width, Image has so will ruturn 0 for PDF
        }

        public string Warnings
        {
            get { return _warnings; }
        }

        #endregion

        #region Private Members

        private string _password;
        private string _fileName;
        private byte[] _stream;
        private int _layerId;
        private string _warnings;
        private int _pdfPageCount;
        private IList<PageModification> _pageModifications;

        #endregion

        #region ICoordAnnotationEngine Implementation

        /// <summary>
        /// Loads the file into the engine. This method will copy the file id to memeory, and the file can be deleted after this method completes.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            // A new path replaces any earlier path, but _stream is left as it is. A path always
            // wins over bytes while _fileName holds a real name.
            _fileName = string.Empty;
            _fileName = fileName;
            _pdfPageCount = 0;
        }

        /// <summary>
        /// The array is held by reference and not copied, so changing it after this call changes
        /// what is later loaded. _fileName is cleared, so these bytes replace a path loaded earlier.
        /// </summary>
        public void LoadFromStream(byte[] objData)
        {
            _fileName = string.Empty;
            _stream = objData;
            _pdfPageCount = 0;
        }

        /// <summary>
        /// The argument is ignored and replaced. Any load failure is rethrown as an
        /// ApplicationException, and the original exception is not kept.
        /// </summary>
        private Document LoadIntoPDFLFromFile(Document apdflDocument)
        {
            if (_fileName == string.Empty)
                throw new ApplicationException(Literals.NoFileLoaded);

            try
            {
                apdflDocument = new Document(_fileName);
            }
            catch (Exception ex)
            {
                throw new ApplicationException(Literals.FailedToLoadPDFLDocFromFile);
            }
            _pdfPageCount = 0;

            return apdflDocument;
        }

        public Datalogics.PDFL.Document LoadIntoPDFLFromStream(Datalogics.PDFL.Document apdflDocument)
        {
            if (_stream == null)
                throw new ApplicationException(Literals.NoFileLoaded);

            // Cleared first, so if the load fails the engine is no longer tied to the old path.
            _fileName = string.Empty;  // we no longer have a filename. Override it to stream

            // The bytes are copied into a MemoryStream that stays open, because the Document may
            // read from it after this method returns.
            var stream = new MemoryStream();
            stream.Write(_stream, 0, _stream.Length);
            stream.Seek(0, SeekOrigin.Begin);

            //As Document use streams lazily, we cannot use a 'using' statement.
            try
            {
                apdflDocument = new Document(stream);
            }
            catch (Exception ex)
            {
                throw new ApplicationException(Literals.FailedToLoadPDFLDocFromStream);
            }

            // The marker makes later loads and GetPDFFilepath pick the bytes again instead of
            // treating the marker as a file path.
            _fileName = Literals.StreamStatus;   // Change the filename we are using to the stream. Allows uses of NumberOfPages to determine what is being used. 
            _pdfPageCount = 0;

            return apdflDocument;
        }

        /// <summary>
        /// Load the file into memory
        /// Find the words on the page
        /// Get the redaction for this page
        /// Find words intersecting or that are within all the redactions
        /// For end
        /// Write out the redaction per returns of words.
        /// Save clear out the memory
        /// </summary>
        public void PreProcessDocument(int pageNumber)
        {
            /*
            * nothing to do for the PDFAnnotationEngine because are not using and coordinates or words. 
            * Also this pdf engine doesned't annotate each page as it runs through each page, it does each 
            * function(ie redaction, footer, ect) as one complete step for all pages. 
            */
        }

        public void ProduceDocument()
        {
            /*
            * nothing to do for the PDFAnnotationEngine because are not using and coordinates or words. 
            * Also this pdf engine doesned't annotate each page as it runs through each page, it does each 
            * function(ie redaction, footer, ect) as one complete step for all pages. 
            */
        }

        /// <summary>
        /// Adds a single highlight annotation per page that covers every highlight box on that
        /// page.
        /// </summary>
        private void AddHighlightsToPDF(Page apdflPage, PageModification pageMod)
        {
            List<Quad> quad = new List<Quad>();
            Point leftBottom;
            Point rightBottom;
            Point leftTop;
            Point rightTop;

            // I need right & left top & left & right bottom for the Quad
            foreach (Highlight hlit in pageMod.Highlights)
            {
                // Each quad corner takes its V from the opposite box edge. The "bottom" points use
                // Top and the "top" points use Bottom, which suits a box whose Top is the smaller
                // value when PDF space has y increasing upward.
                leftBottom = new Point(hlit.BoundingBox.Left, hlit.BoundingBox.Top);
                rightBottom = new Point(hlit.BoundingBox.Right, hlit.BoundingBox.Top);
                leftTop = new Point(hlit.BoundingBox.Left, hlit.BoundingBox.Bottom);
                rightTop = new Point(hlit.BoundingBox.Right, hlit.BoundingBox.Bottom);
                quad.Add(new Quad(leftBottom, rightBottom, leftTop, rightTop));
            }
            // Created even when the list is empty, but the caller only calls this when
            // Highlights.Count is greater than 0.
            var hlAnnot = new HighlightAnnotation(apdflPage, quad);
            // A yellow highlight. The appearance is generated so viewers show it without building
            // it themselves.
            hlAnnot.Color = new Datalogics.PDFL.Color(1.0, 1.0, 0.25);
            hlAnnot.NormalAppearance = hlAnnot.GenerateAppearance();
        }

        /// <summary>
        /// Redacts through the COM helper and writes the result to a new temp file. The caller must
        /// delete that file. Note that this loop uses the _pageModifications field, not the
        /// allPageMods argument.
        /// </summary>
        private string ApplyRedactions(IList<PageModification> allPageMods, string filePath)
        {
            string redactedFilePath = System.IO.Path.GetTempFileName();

            UtilComLibraryLib.RedactHelperClass pdfRedact = null;
            try
            {
                pdfRedact = new RedactHelperClass();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(Literals.FailedToCreateExternLibrary);
            }

            int whiteRedTest = 0;

            try
            {
                pdfRedact.LibraryInit();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(Literals.FailedToInitExternLibrary);
            }

            pdfRedact.Options = Literals.ExternalLibraryOption;

            // Backslashes are changed to forward slashes before the path goes to the COM library.
            string properlFormatFilePath = filePath.Replace('\\', '/');
            try
            {
                pdfRedact.LoadDocument(properlFormatFilePath);
            }
            catch (Exception ex)
            {
                throw new ApplicationException(Literals.FailedToLoadDocInExternLibrary);
            }

            foreach (PageModification pageMod in _pageModifications)
            {
                foreach (Redaction redact in pageMod.Redactions)
                {
                    // Any colour other than White produces a non-white redaction. The helper takes
                    // 1 for white and 0 otherwise.
                    if (redact.RedactionColor == System.Drawing.Color.White)
                        whiteRedTest = 1;
                    else
                        whiteRedTest = 0;
                    
                    foreach (Quad quad in redact.Quads)
                    {
                        try
                        {
                            // The helper uses zero-based pages, so page 1 is passed as 0. Quad
                            // coordinates are rounded to whole units, for example 100.5 becomes
                            // 100 under banker's rounding.
                            pdfRedact.CreateRedaction((pageMod.PageNumber - 1), 
                                                       Convert.ToInt32(quad.BottomLeft.H), 
                                                       Convert.ToInt32(quad.BottomLeft.V), 
                                                       Convert.ToInt32(quad.BottomRight.H), 
                                                       Convert.ToInt32(quad.BottomRight.V), 
                                                       Convert.ToInt32(quad.TopLeft.H), 
                                                       Convert.ToInt32(quad.TopLeft.V), 
                                                       Convert.ToInt32(quad.TopRight.H), 
                                                       Convert.ToInt32(quad.TopRight.V),
                                                       whiteRedTest,
                                                       redact.Label);
                        }
                        catch (Exception ex)
                        {
                            throw new ApplicationException(Literals.FailedToCreateRedactionInExternLibrary);
                        }
                    }
                }
            }

            try
            {
                pdfRedact.ApplyRedactions();
            }
            catch (Exception ex)
            {
                // Only this failure carries the inner message. The other steps throw fixed texts,
                // and a throw at any step leaves the library loaded.
                throw new ApplicationException(string.Format(Literals.FailedToApplyRedInExternLibrary, ex.Message));
            }

            try
            {
                pdfRedact.SaveDocument(redactedFilePath);
            }
            catch (Exception ex)
            {
                throw new ApplicationException(Literals.FailedToSaveDocInExternLibrary);
            }

            try
            {
                pdfRedact.LibraryUnload();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(Literals.FailedToUnloadExternLibrary);
            }

            // Releases the managed reference. The COM object itself is freed when it is collected.
            pdfRedact = null;

            return redactedFilePath;
        }

        /// <summary>
        /// Draws each redaction label as a FreeText annotation with its own appearance. This has to
        /// run after ApplyRedactions, because the redaction step would otherwise remove it.
        /// </summary>
        private void AddFreeTextToPDF(Document apdflDocument, Datalogics.PDFL.Font pdflFont)
        {
            FileContentLoadedRequired(apdflDocument);

            // create a rectangle annotation with the same size as the quad
            var white = new Datalogics.PDFL.Color(1.0, 1.0, 1.0) ;
            var black = new Datalogics.PDFL.Color(0.0, 0.0, 0.0);

            Datalogics.PDFL.Page apdflPage;

            foreach (PageModification pageMod in _pageModifications)
            {
                if (pageMod.Redactions.Count > 0)
                {
                    apdflPage = apdflDocument.GetPage(pageMod.PageNumber - 1);

                    foreach (Redaction redact in pageMod.Redactions)
                    {
                        // use a font size appropriate for this page
                        int pxHeight = 10;    //default height of 10 pixels for legacy letter format=792
                        // The font is scaled against a 792-point letter height. For example, a
                        // 1584-point page gives a multiplier of 2.0 and a 20-point font, and an A4
                        // page of 842 points gives 10.6, which rounds to 11.
                        int pdfHeight = Convert.ToInt32(Math.Round(apdflPage.CropBox.Height));   //convert to int to remove decimals
                        double multiplier = pdfHeight / 792.0;   //find the new bound in relation to the legacy letter format
                        int fontSize = (int)Math.Round(pxHeight * multiplier);  //adjust the new bound to letter format and adjust for PDFLpoints

                        Rectangle tinyRect = QuadToRectangle(redact.Quads);

                        // The font size is capped at the box height so a single line fits inside
                        // thin redactions.
                        if (fontSize > tinyRect.Height) fontSize = tinyRect.Height;
                        Rect redactRect = new Rect(tinyRect);

                        // I'm using an annotation. Why? 
                        // 1. I wanted to use annotations, not content
                        // 2. I'm applying the redaction before this runs, not afterwards
                        // 3. I can't find how to get a FREETEXT annotation on a page WITHOUT the redaction
                        {
                            // Empty contents. All visible text comes from the Form set as the
                            // normal appearance below.
                            var redactionText = new FreeTextAnnotation(apdflPage, redactRect, "");

                            // set the annotation colors to match the redaction color.
                            GraphicState apdflGraphicStates = new GraphicState();
                            // Fill and stroke match the redaction colour so the background covers
                            // the box.
                            if (redact.RedactionColor == System.Drawing.Color.White)
                            {
                                apdflGraphicStates.StrokeColor = white;
                                apdflGraphicStates.FillColor = white;
                            }
                            else
                            {
                                apdflGraphicStates.StrokeColor = black;
                                apdflGraphicStates.FillColor = black;
                            }

                            Datalogics.PDFL.Path redactionBackground = new Datalogics.PDFL.Path();
                            redactionBackground.GraphicState = apdflGraphicStates;
                            redactionBackground.PaintOp = Datalogics.PDFL.PathPaintOpFlags.Stroke | Datalogics.PDFL.PathPaintOpFlags.Fill;
                            redactionBackground.AddRect(new Point(redactRect.Left, redactRect.Bottom), redactRect.Right - redactRect.Left, redactRect.Top - redactRect.Bottom);

                            GraphicState textGraphicStates = new GraphicState();
                            // Text uses the opposite colour: black on white redactions and white
                            // on every other colour.
                            if (redact.RedactionColor == System.Drawing.Color.White)
                            {
                                textGraphicStates.StrokeColor = black;
                                textGraphicStates.FillColor = black;
                            }
                            else
                            {
                                textGraphicStates.StrokeColor = white;
                                textGraphicStates.FillColor = white;
                            }

                            Text redactionText2 = new Text();
                            var textState = new TextState();

                            // set the font size                            
                            textState.FontSize = fontSize;
                            var tmatrix = new Matrix();
                            tmatrix.H = redactRect.Left;
                            // The first baseline sits 0.85 of the font size below the box top, so
                            // that the ascenders stay inside the box.
                            tmatrix.V = redactRect.Top - (fontSize * .85);

                            // Each '\n' starts a new line. Lines are spaced 1.2 times the font
                            // size apart and are not clipped if they run past the bottom of the
                            // box.
                            var textRuns = redact.Label.Split('\n');

                            foreach (string text in textRuns)
                            { 
                                var redactionTextRun = new TextRun(text, pdflFont, textGraphicStates, textState, tmatrix);

                                redactionText2.AddRun(redactionTextRun);

                                tmatrix.V -= 1.2 * textState.FontSize; // Increase V offset for next line
                            }

                            var content = new Content();
                            content.AddElement(redactionBackground);
                            content.AddElement(redactionText2);
                            redactionText.NormalAppearance = new Form(content);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the integer bounding box of all quads. With an empty list it returns a box at
        /// -1,-1 with zero width and height. The -1 start values assume that no coordinate is
        /// negative.
        /// </summary>
        private Rectangle QuadToRectangle(IList<Quad> quads)
        {
            // decinde up everything that'll equal "offset = margin of error"
            int offset = 0;

            // intiate the bounds... with non viable bounds!!!
            double xbMin = -1.0;
            double ybMin = -1.0;
            double xbMax = -1.0;
            double ybMax = -1.0;


            // step through each quad
            foreach (Quad quad in quads)
            {
                // xbMin, ybMin
                if (xbMin < 0 || quad.BottomLeft.H < xbMin) xbMin = quad.BottomLeft.H;
                if (xbMin < 0 || quad.TopLeft.H < xbMin) xbMin = quad.TopLeft.H;
                if (ybMin < 0 || quad.BottomLeft.V < ybMin) ybMin = quad.BottomLeft.V;
                if (ybMin < 0 || quad.BottomRight.V < ybMin) ybMin = quad.BottomRight.V;

                // xbMax, ybMax
                if (xbMax < 0 || quad.TopRight.H > xbMax) xbMax = quad.TopRight.H;
                if (xbMax < 0 || quad.BottomRight.H > xbMax) xbMax = quad.BottomRight.H;
                if (ybMax < 0 || quad.TopRight.V > ybMax) ybMax = quad.TopRight.V;
                if (ybMax < 0 || quad.TopLeft.V > ybMax) ybMax = quad.TopLeft.V;
            }

            // Each value is truncated toward zero before subtracting. For example, corners at
            // (10.7, 20.2) and (50.9, 40.8) give X 10, Y 20, width 40 and height 20.
            return new Rectangle((int)xbMin + offset, (int)ybMin + offset, (int)xbMax - (int)xbMin - (offset * 2), (int)ybMax - (int)ybMin - (offset * 2));
        }

        /// <summary>
        /// After a successful save, _fileName and _stream are cleared, so the engine must be loaded
        /// again before any further use.
        /// </summary>
        public void SaveToFile(string fileName)
        {
            /* Because of the order of operations(and issues), we have to run 3 different process and 3 different pdf Documents. you should not change this order
             * 1. Redaction library write out Stream to temp file
             * 2. DataLogic Highlights written to Stream
             * 3. FreeTest text written to final file
             * NOTE. The structured output is only added w/ the freetex run. adding it after caused the forms to disappear and the text to be off center. So 
             * if it's moved, this order of events needs to be validated and resolved.
             */

            using (new Datalogics.PDFL.Library())
            {
                // Pass in regular PDFLkit document and return a redacted regular PDFLkit document
                string sourceFilePath = GetPDFFilepath();
                // Redaction runs on the source file first. Everything after this point works on
                // the redacted copy, so no content beneath a redaction reaches the output.
                string redactedFilePath = ApplyRedactions(_pageModifications, sourceFilePath); 
                Document apdflDocument;
                try
                {
                    apdflDocument = new Document(redactedFilePath);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(Literals.PDFLCouldNotOpenRedactedFile);
                }

                FileContentLoadedRequired(apdflDocument);
                
                Datalogics.PDFL.Font pdflFont = new Datalogics.PDFL.Font(Literals.PDFFontName);

                AddHighlightsAndStamps(apdflDocument, pdflFont);//If any target pages have datalogic pdf modifications like highlights, they occur here 

                AddFreeTextToPDF(apdflDocument, pdflFont);

                SetupMetaData(apdflDocument);

                try
                {
                    apdflDocument.Save(SaveFlags.Full, fileName);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(Literals.PDFLCouldNotSaveToFile);
                }

                // A temp source file exists only when the input came from bytes. A caller's own
                // file is never deleted.
                if (sourceFilePath != _fileName)
                {
                    System.IO.File.Delete(sourceFilePath);
                }

                System.IO.File.Delete(redactedFilePath);         
                
                pdflFont = null;
                

                SetupFilesDispose(apdflDocument);
            }

        }

        /// <summary>
        /// Builds the result through a temp file and returns its bytes. The source file and
        /// redacted temp files are deleted before reading the result back.
        /// </summary>
        public byte[] SaveToStream()
        {
            string saveFilePath = System.IO.Path.GetTempFileName();

            using (new Datalogics.PDFL.Library())
            {
                // Pass in regular PDFLkit document and return a redacted regular PDFLkit document
                string sourceFilePath = GetPDFFilepath();
                string redactedFilePath = ApplyRedactions(_pageModifications, sourceFilePath); 
                Document apdflDocument;
                try
                {
                    apdflDocument = new Document(redactedFilePath);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(Literals.PDFLCouldNotOpenRedactedFile);
                }

                FileContentLoadedRequired(apdflDocument);

                Datalogics.PDFL.Font pdflFont = new Datalogics.PDFL.Font(Literals.PDFFontName);
                
				AddHighlightsAndStamps(apdflDocument, pdflFont);//If any target pages have datalogic pdf modifications like highlights, they occur here 

                AddFreeTextToPDF(apdflDocument, pdflFont);

                SetupMetaData(apdflDocument);

                try
                {
                    apdflDocument.Save(SaveFlags.Full, saveFilePath);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(Literals.PDFLCouldNotSaveToStream);
                }

				pdflFont = null;

                // As in SaveToFile, the source is compared with _fileName before SetupFilesDispose
                // clears it, so a caller's own file is never deleted.
                if (sourceFilePath != _fileName)
                {
                    System.IO.File.Delete(sourceFilePath);
                }

                System.IO.File.Delete(redactedFilePath);

                // Releases the document before the final file is read. The bytes of that file are
                // then read into the array and the file is deleted.
                SetupFilesDispose(apdflDocument);
            }
            
            // get a byte array of the stream
            FileStream fs = new FileStream(saveFilePath, FileMode.OpenOrCreate);
            byte[] docOutArray = new byte[fs.Length];
            fs.Seek(0,SeekOrigin.Begin);
            // A single Read call is assumed to fill the whole array.
            fs.Read(docOutArray, 0, docOutArray.Length);
            fs.Dispose();
            System.IO.File.Delete(saveFilePath);
            return docOutArray;
        }

        private void SetupFilesDispose(Document document)
        {
            document.Close();
            document.Dispose();
            _fileName = string.Empty;  // with the actual pdf ready to go, clear both filename and stream
            _stream = null;
        }

        /// <summary>
        /// Highlights, header and footer stamps, and bookmark renames. This must run before
        /// AddFreeTextToPDF to keep the order described in SaveToFile.
        /// </summary>
        private void AddHighlightsAndStamps(Document apdflDocument, Datalogics.PDFL.Font pdflFont)
        {
            // Looop through each page Modification
            // Assume that the PageModification is based on one
            // adjust to zero based page numbers while getting the page.
            FileContentLoadedRequired(apdflDocument);
            
            Datalogics.PDFL.Page apdflPage;
            foreach (PageModification pageMod in _pageModifications)
            {
                if ((pageMod.Highlights.Count > 0) || (pageMod.Footer != null) || (pageMod.Header != null))
                {                        
                    // Page numbers are one-based in PageModification and zero-based in PDFL. A
                    // page number outside the document makes GetPage fail.
                    apdflPage = apdflDocument.GetPage(pageMod.PageNumber - 1);
                    if (pageMod.Highlights.Count > 0)
                        AddHighlightsToPDF(apdflPage, pageMod);
                    if ((pageMod.Footer != null) || (pageMod.Header != null))
                        AddStampsToPDF(apdflPage, pageMod, pdflFont);
                }
            }

            CheckForBookmarks(apdflDocument);
        }

        private void SetupMetaData(Document apdflDocument)
        {
            // strip out any document meta data... including XMP meta data
            // that contains software vendor information.
            apdflDocument.XMPMetadata = "";
            // Empties the XMP metadata and overwrites the Author and Producer entries with fixed
            // values. Any other Info entries are kept.
            apdflDocument.SetInfo("Author", "RALNEVAN");
            apdflDocument.SetInfo("Producer", "Datalogics");
        }

        /// <summary>
        /// Renames the bookmarks that point to pages with redactions.
        /// </summary>
        /// <param name="apdflDocument"></param>
        private void CheckForBookmarks(Document apdflDocument)
        {
            int totalPages = apdflDocument.NumPages;
            Bookmark apdflRootBookmark = apdflDocument.BookmarkRoot;
            AdjustBookmarks(apdflRootBookmark, totalPages);
        }

        /// <summary>
        /// Walks the whole bookmark tree recursively through the first child and the next sibling.
        /// A very deep or very long tree makes the recursion deep too.
        /// </summary>
        private void AdjustBookmarks(Bookmark apdflRootBookmark, int totalPages)
        {
            if (apdflRootBookmark != null)
            {
                ViewDestination apdflZoomDest = apdflRootBookmark.ViewDestination;
                if (apdflZoomDest != null)
                {
                    int pageNumber = apdflZoomDest.PageNumber;
                    // The destination page is zero-based and the modifications are one-based. A
                    // page with no modification returns an empty object, so the title is left
                    // unchanged.
                    PageModification currentPgMod = GetPageModification(pageNumber+1);

                    if (currentPgMod.Redactions.Count > 0)
                        apdflRootBookmark.Title = string.Format(Literals.BookMarkNameChange,currentPgMod.PageNumber);
                }

                AdjustBookmarks(apdflRootBookmark.FirstChild, totalPages);
                AdjustBookmarks(apdflRootBookmark.Next, totalPages);
            }
        }

        /// <summary>
        /// Extracts the text from the PDF file 
        /// 
        /// Returns the readable text(word text) from a page, the text of all its words joined together.
        /// 
        /// CAUTION. Spaces are ignored! All spaces!!! If you need spaces, reassemble manually 
        /// 
        /// </summary>
        internal string ExtractReadableTextFromPageNumber(int pageNumber)
        {
            string retPageReadableText = string.Empty;

            using (new Datalogics.PDFL.Library())
            {
                Document apdflDocument = null;

                apdflDocument = LoadDocumentFromSource(apdflDocument);

                IList<Word> pageWords = GetPageWordsFromWordFinder(apdflDocument, pageNumber);

                retPageReadableText = ExtractReadableText(pageWords);

                apdflDocument.Close();
                apdflDocument.Dispose();
            }

            return retPageReadableText;
        }

        /// <summary>
        /// Joins the word texts with no separators. Word positions in GetWordDetailsFromPageWords
        /// are offsets into this joined string.
        /// </summary>
        internal string ExtractReadableText(IList<Word> pageWords)
        {
            string retPageReadableText = string.Empty;
            foreach (Word aWord in pageWords)
                retPageReadableText += aWord.Text;

            return retPageReadableText;
        }

        /// <summary>
        /// Returns the first modification for the page, or a new empty one when there is none. It
        /// never returns null.
        /// </summary>
        private PageModification GetPageModification(int nPageNumber)
        {
            IEnumerable<PageModification> pageModification = _pageModifications.Where(pm => pm.PageNumber == nPageNumber);
            if (pageModification.Count() > 0) 
                return pageModification.First(); 
            else
            {
                PageModification pm = new PageModification();
                pm.PageNumber = nPageNumber;
                return pm;
            } 
        }

        /// <summary>
        /// Bytes are written to a temp file because the COM redaction helper loads only from a
        /// path. The caller deletes that file when the path differs from _fileName.
        /// </summary>
        private string GetPDFFilepath()
        {
            string fileToUse = string.Empty;
            if (_fileName != string.Empty && _fileName != Literals.StreamStatus)
                fileToUse = _fileName;
            else if (_stream != null)
            {
                string fileToLoad = System.IO.Path.GetTempFileName();
                LoadFileFromStream(fileToLoad);
                fileToUse = fileToLoad;
            }
            else
            {
                throw new ApplicationException(Literals.NoFileLoaded);
            }

            return fileToUse;
        }

        private bool LoadFileFromStream(string tempPdfFile)
        {
            if (_stream == null)
                throw new ApplicationException(Literals.NoFileLoaded);

            _fileName = string.Empty;  // we no longer have a filename. Override it to stream
            // OpenOrCreate does not truncate, but this is safe here because GetTempFileName
            // creates an empty file. An existing longer file would keep its old trailing bytes.
            FileStream filestream = new FileStream(tempPdfFile, FileMode.OpenOrCreate);
            filestream.Write(_stream, 0, _stream.Length);
            // done with the stream so dispose of it
            filestream.Seek(0, SeekOrigin.Begin);
            filestream.Close();
            filestream.Dispose();
            _fileName = Literals.StreamStatus;   // Change the filename we are using to the stream. Allows uses of NumberOfPages to determine what is being used. 
            _pdfPageCount = 0;

            return true;
        }

        internal Datalogics.PDFL.Document LoadDocumentFromSource(Datalogics.PDFL.Document apdflDocument)
        {
            if (_fileName != string.Empty && _fileName != Literals.StreamStatus)
                apdflDocument = LoadIntoPDFLFromFile(apdflDocument);
            else if (_stream != null)
                apdflDocument = LoadIntoPDFLFromStream(apdflDocument);

            FileContentLoadedRequired(apdflDocument);

            return apdflDocument;
        }

        private void FileContentLoadedRequired(Datalogics.PDFL.Document apdflDocument)
        {
            if (apdflDocument == null) throw new System.IO.IOException(Literals.NoFileLoaded);
        }

        /// <summary>
        /// The word finder takes a one-based page number.
        /// </summary>
        internal IList<Word> GetPageWordsFromWordFinder(Document apdflDocument, int pageNumber)
        {
            IList<Word> pageWords = null;

            WordFinderConfig words = new WordFinderConfig();
            words.IgnoreCharGaps = false;
            words.IgnoreLineGaps = false;
            words.NoAnnots = false;
            words.NoEncodingGuess = false;
            words.UnknownToStdEnc = false;
            words.DisableTaggedPDF = false;
            words.NoXYSort = false;
            

            // Spaces stay off so that each word's quads describe the word alone. The joined text
            // therefore has no spaces.
            words.PreserveSpaces = false;  //LEAVE THIS SET TO FALSE!!! IS USED TO RETRIEVE THE COORDINATES OF THE COMPLETED WORD! if set to true, the quads will be in the wrong order, causes issues
            words.NoLigatureExp = false;
            // Hyphen detection is turned off so that words split by a hyphen are not rejoined,
            // which keeps each word on its own quads.
            words.NoHyphenDetection = true;
            words.TrustNBSpace = false;
            words.NoExtCharOffset = false;
            words.NoStyleInfo = false;

            // instantiate an instance of a PDFL WordFinder class, latest version.
            WordFinder apdflWords = new WordFinder(apdflDocument, WordFinderVersion.Latest, words);

            // locate all the words on the page. the words are stored in a PDFLWord list
            pageWords = apdflWords.GetWordList(pageNumber - 1);

            return pageWords;
        }

        internal IList<WordDetail> GetWordDetails(IList<Word> pageWords)
        {
            return GetWordDetailsFromPageWords(pageWords);
        }

        internal IList<WordDetail> GetWordDetailsFromPageNumber(int pageNumber)
        {
            IList<WordDetail> wordDetails = new List<WordDetail>();

            using (new Datalogics.PDFL.Library())
            {
                Document apdflDocument = null;

                apdflDocument = LoadDocumentFromSource(apdflDocument);

                IList<Word> pageWords = GetPageWordsFromWordFinder(apdflDocument, pageNumber);

                wordDetails = GetWordDetailsFromPageWords(pageWords);

                apdflDocument.Close();
                apdflDocument.Dispose();
            }

            return wordDetails;
        }

        /// <summary>
        /// Maps each word to its start and end offsets in the joined text. For example, the words
        /// "ab" and "cd" give 0 to 1 and 2 to 3.
        /// </summary>
        private IList<WordDetail> GetWordDetailsFromPageWords(IList<Word> pageWords)
        {
            // create a list to hold the references of words in the document. Each word is made up of quads.
            List<WordDetail> wordDetails = new List<WordDetail>();

            int wordBegin = 0;
            int wordEnd = 0;
            string readableText = ExtractReadableText(pageWords);

            foreach (Word aWord in pageWords)  //PageWords contain any text character including space characters
            {
                WordDetail wd = new WordDetail();

                foreach (Quad aQuad in aWord.Quads)
                    wd.Quads.Add(aQuad);

                wd.Text = aWord.Text;

                CompareInfo compareInfo = System.Globalization.CultureInfo.InvariantCulture.CompareInfo;
                // The search is ordinal and starts after the previous match, so repeated words map
                // to later positions in order.
                wordBegin = compareInfo.IndexOf(readableText, aWord.Text, wordBegin, CompareOptions.Ordinal);   //make sure it is an Ordinal (e.g. Chinese) comparison of the characters and ignoring any cultural quirks 
                if (wordBegin >= 0)
                {
                    wd.StartPos = wordBegin;
                    // EndPos is inclusive. A word with empty text would give EndPos equal to
                    // StartPos minus 1.
                    wd.EndPos = wordBegin + (aWord.Text.Length - 1);
                    wordBegin = wd.EndPos + 1;  //increment for the next word
                }
                else
                {
                    throw new ApplicationException(string.Format(Literals.FailedToFindReadableTextPos, aWord.Text));
                }

                wordDetails.Add(wd);
            }

            return wordDetails;
        }

        private void AddStampsToPDF(Page apdflPage, PageModification pageMod, Datalogics.PDFL.Font pdflFont)
        {
            if ((pageMod.Footer != null) || (pageMod.Header != null))
            {
                if (pageMod.Footer != null)
                    AddStampText(apdflPage, true, pageMod.Footer, pdflFont);

                if (pageMod.Header != null)
                    AddStampText(apdflPage, false, pageMod.Header, pdflFont);
            }
        }

        /// <summary>
        /// Writes up to three runs at the left edge, at one third of the width and at two thirds.
        /// bottom set to true places the line near the lower edge.
        /// </summary>
        private void AddStampText(Page page, bool bottom, Stamp stamp, Datalogics.PDFL.Font pdflFont)
        {
            int pxHeight = 10;   //default height of 10 pixels for legacy letter format=792
            int border = 2;      //spacing between the text and the top or bottom of the sheet

            var text = new Datalogics.PDFL.Text();

            GraphicState pdflGraphicState = new GraphicState();
            TextState textState = new TextState();

            int left = Convert.ToInt32(Math.Round(page.CropBox.Left));
            int bottomPage = Convert.ToInt32(Math.Round(page.CropBox.Bottom));

            int width = Convert.ToInt32(Math.Round(page.CropBox.Width));
            int height = Convert.ToInt32(Math.Round(page.CropBox.Height));

            // adjust the text height for the page height including a bit of spacing from the top or bottom of the sheet
            double fontRatio = height / 792.0;  // base fonts are in 'standard letter format', this will adjust it for larger or smaller pages
            // Scaled to a 792-point letter height in the same way as the redaction labels. For
            // example, a 612x1008 page gives 13.
            int fontHeight = (int)Math.Round(pxHeight * fontRatio);

            // set the font size
            textState.FontSize = fontHeight;

            int barHeight = 0;
            if (bottom)
                barHeight = bottomPage + fontHeight + border;
            else
                barHeight = bottomPage + height - (fontHeight + border);

            Datalogics.PDFL.Matrix matrix;

            // different requests for stamp text have been different. I'm allowing for left and right only or a full three columns
            // set column stamps if needed
            if (stamp.Left != "" && stamp.Left != null)
            {
                matrix = new Datalogics.PDFL.Matrix(1, 0, 0, 1, left, barHeight); //left column, here because the location doesn't change
                var textRun = new Datalogics.PDFL.TextRun(stamp.Left, pdflFont, pdflGraphicState, textState, matrix);
                text.AddRun(textRun);
            }

            if (stamp.Middle != "" && stamp.Middle != null)
            {
                int middle = left + (width / 3);
                matrix = new Datalogics.PDFL.Matrix(1, 0, 0, 1, middle, barHeight); //middle column
                var textRun2 = new Datalogics.PDFL.TextRun(stamp.Middle, pdflFont, pdflGraphicState, textState, matrix);
                text.AddRun(textRun2);
            }

            if (stamp.Right != "" && stamp.Right != null)
            {
                int right = left + ((width / 3) * 2);
                matrix = new Datalogics.PDFL.Matrix(1, 0, 0, 1, right, barHeight); //right column
                var textRun3 = new Datalogics.PDFL.TextRun(stamp.Right, pdflFont, pdflGraphicState, textState, matrix);
                text.AddRun(textRun3);
            }

            // add it to the page content
            page.Content.AddElement(text);
            page.UpdateContent();
        }
        #endregion
    }
}
