namespace AnnotationEngine.Domain.Engine
{
	using AnnotationEngine.API.Engine;
	using AnnotationEngine.API.Types;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Collections.Generic;
	using System.Linq;
	using System;
	using System.IO;

	/// <summary>
	/// The Engine for annotation image files: tif, jpg, gif, png, bmp
	/// </summary>
	public class ImageAnnotationEngine : ICoordAnnotationEngine, IAnnotationEngine
	{
		/// <summary>
		/// Empty string means no image is loaded; ThrowIfFileNotSelected relies on this.
		/// </summary>
		string _fileName;
		/// <summary>
		/// Zero means not yet computed; NumberOfPages fills it on first use.
		/// </summary>
		int _numPages;
		IList<PageModification> _pageMods;
		/// <summary>
		/// Replaced by AddWhiteSpace when a header or footer is added, and disposed after each
		/// save.
		/// </summary>
		Bitmap _image = null;
		bool _useEmbeddedColorManagement;
		string _warnings;

        /// <summary>
        /// Initializes a new instance of the ImageAnnotationEngine class.
        /// </summary>
		public ImageAnnotationEngine()
		{
			_fileName = string.Empty;
			_useEmbeddedColorManagement = true;
			_warnings = string.Empty;
			
			// Runs before the engine is usable, so construction fails if this check throws.
			LicenseManager.CheckLicense();
		}

		/// <summary>
		/// Gets/sets the Page Modifications for this Engine.
		/// </summary>
		public IList<PageModification> PageModifications
		{
			get { return _pageMods; }
			set { _pageMods = value; }
		}

		/// <summary>
		/// Gets the File Name of the Document Loaded Into this Engine
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
		}

		/// <summary>
		/// Gets the Number of Pages of the Documented Loaded into the Engine
		/// </summary>
		public int NumberOfPages
		{
			get { 
				
				// The page count is cached after the first nonzero result. Each load resets it.
				if (_numPages == 0) {
					ThrowIfFileNotSelected();
				
					// Counts the frames within the image's first frame dimension, the pages of a TIFF.
					_numPages = _image.GetFrameCount(PageDimension); 
					
					if (_numPages == 0) throw new System.IO.IOException(Literals.PageCountFailed);
				}
				return _numPages; 
			}
		}

		/// <summary>
		/// Gets the Warnings collected by this Engine.
		/// </summary>
		public string Warnings
		{
			get { return _warnings; }
		}

		/// <summary>
		/// Produces the document output from the engine using the Set Page
		/// Modifications.
		/// </summary>
		public void ProduceDocument()
		{
			// When this returns true, no modification is applied at all.
			if (Support.StringTable.IsEnabled(0))
				return;
				
			ThrowIfFileNotSelected();

			int pages = NumberOfPages;

			// A header or footer leaves the image one page (see AddWhiteSpace), so the loop ends there.
			for (int currPage = 1; currPage <= pages && currPage <= _image.GetFrameCount(PageDimension); currPage++)
			{
				// Pages without an entry get a blank modification, so the loop below always has
				// lists to test.
				PageModification pm = FindPageMod(currPage);

				//Found current page annotations - do redaction and highlight
				if (pm.Redactions.Count > 0 || pm.Highlights.Count > 0)
				{
					// Draws on the frame of currPage.
					_image.SelectActiveFrame(PageDimension, currPage - 1);
					Graphics g = Graphics.FromImage(_image);

					//Do Redactions
					foreach (Redaction red in pm.Redactions)
						ApplyRedaction(g, red);

					//Do Highlights
					foreach (Highlight high in pm.Highlights)
						ApplyHighlight(g, high);

					// The Graphics must be released before AddHeaderFooter replaces _image, which
					// disposes the old bitmap.
					g.Dispose();
				}

				// add header and footer if specified
				if(pm.Footer != null || pm.Header != null)
					AddHeaderFooter(pm);
			}
			// A save in a format of one page writes the first page, as before any frame was selected.
			_image.SelectActiveFrame(PageDimension, 0);
		}

		/// <summary>
		/// Loads a File from Disk into this Engine.
		/// </summary>
		/// <param name="fileName">The File Name (Full Path)</param>
		public void LoadFromFile(string fileName)
		{
			try
			{
				// Cleared first so that a failed load leaves the engine reporting no file loaded.
				_fileName = string.Empty;
				_numPages = 0;
				if (_image != null) _image.Dispose();
				// Image.FromFile keeps the file locked for as long as the bitmap lives.
				_image = (Bitmap)Image.FromFile(fileName, _useEmbeddedColorManagement);
				_fileName = fileName;
			}
			catch (System.Exception ex)
			{
				throw new System.ApplicationException(string.Format(Literals.ImageOpenFromFileFailed, ex.Message));
			}
		}

		/// <summary>
		/// Loads a File from a byte[] into this Engine.
		/// </summary>
		/// <param name="objData">The date as a byte[]</param>
		public void LoadFromStream(byte[] objData)
		{
			try
			{
				_fileName = string.Empty;
				_numPages = 0;
				if (_image != null) _image.Dispose();
				// The decoded bitmap is copied into a fresh one so the decoded copy can be
				// disposed here.
				Bitmap inImage = ConvertByteToBitmap(objData);

				// Graphics.FromImage throws for indexed pixel formats, so such images are copied
				// into 32-bit colour.
				_image = new Bitmap(inImage.Width, inImage.Height, (inImage.PixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : inImage.PixelFormat);

				Graphics g = Graphics.FromImage(_image);
				g.DrawImage(inImage, new Point(0, 0));
				g.Dispose();
				inImage.Dispose();
				// Only marks the engine as loaded; this value is not a real path.
				_fileName = "123";      //Arbitrary - just so FileName is not ""
			}
			catch (System.Exception ex)
			{
				throw new System.ApplicationException(string.Format(Literals.ImageOpenFromStreamFailed, ex.Message));
			}
		}

		/// <summary>
		/// Saves the Image to Disk
		/// </summary>
		/// <param name="fileName">The file name (full path)</param>
		public void SaveToFile(string fileName)
		{
			SaveToFile(fileName, System.Drawing.Imaging.ImageFormat.Png);
		}

		/// <summary>
		/// Saves the Image to Disk
		/// </summary>
		/// <param name="fileName">The file name (full path)</param>
		/// <param name="saveFormat">The format to use for saving</param>
		public void SaveToFile(string fileName, System.Drawing.Imaging.ImageFormat saveFormat)
		{
			ThrowIfFileNotSelected();

			try
			{
				// Any failure, including a bad path or a disposed image, is rethrown as an
				// IOException with the inner message.
				_image.Save(fileName, saveFormat);
				// After this, the engine still reports a file loaded but the bitmap is unusable;
				// load again before further use.
				_image.Dispose();		//So we can't save to PDF
			}
			catch (System.Exception ex)
			{
				throw new System.IO.IOException(string.Format(Literals.FailedToSaveFile, ex.Message));
			}
		}

		/// <summary>
		/// Saves the image to memory and returns it as a byte array.
		/// </summary>
		/// <returns>The file contents</returns> 
		public byte[] SaveToStream()
		{
			return SaveToStream(System.Drawing.Imaging.ImageFormat.Png);
		}

		/// <summary>
		/// Saves the image to memory and returns it as a byte array.
		/// </summary>
		/// <param name="saveFormat">The format to use for saving</param>
		/// <returns>The file contents</returns>
		public byte[] SaveToStream(System.Drawing.Imaging.ImageFormat saveFormat)
		{
			ThrowIfFileNotSelected();

			byte[] ret = ConvertBitmapToByte(_image, saveFormat);
			// Same as SaveToFile: the bitmap is gone after one save.
			_image.Dispose();		//So we can't save to PDF
			return ret;
		}

		//---Member Functions

		/// <summary>
		/// The image's first frame dimension, whose frames are its pages (those of a TIFF).
		/// </summary>
		private FrameDimension PageDimension
		{
			get { return new FrameDimension(_image.FrameDimensionsList[0]); }
		}

		/// <summary>
		/// Throws an exception if the user hasn't loaded a file into this engine.
		/// </summary>
		private void ThrowIfFileNotSelected()
		{
			if (_fileName == string.Empty)
				throw new System.IO.IOException(Literals.NoFileLoaded);
		}

		/// <summary>
		/// Looks through the PageMods to find the given page. If found, return it. Else
		/// return a blank pagemod.
		/// </summary>
		/// <param name="pageNumber">The Page Mod to find</param>
		/// <returns>A Page Modification</returns>
		private PageModification FindPageMod(int pageNumber)
		{
			// PageModifications must be set first; a null list throws here.
			IEnumerable<PageModification> pms = 
				PageModifications.Where(pm => pm.PageNumber == pageNumber);
			
			// With duplicate page numbers, only the first matching entry is used.
			if (pms.Count() > 0)
				return pms.First();
			else
				return new PageModification();	//blank PM
		}

		/// <summary>
		/// Draws a Highlight on g.
		/// </summary>
		/// <param name="g">A Graphics (of the Image to annotate).</param>
		/// <param name="quad">The object to draw.</param>
		private void ApplyHighlight(Graphics g, Highlight quad)
		{
			// Alpha 128 lets the underlying pixels show through at about half strength.
			Color ln = Color.FromArgb(128, quad.HighlightColor);
			Brush brush = new SolidBrush(ln);
			// Draws the stored rectangle as is, in image pixel space, with no clamping to the
			// image.
			g.FillRectangle(brush, quad.BoundingBox);
		}

		/// <summary>
		/// Draws a Redaction on the page.
		/// </summary>
		/// <param name="g">A Graphics (of the Image to annotate).</param>
		/// <param name="red">The object to draw.</param>
        private void ApplyRedaction(Graphics g, Redaction red)
        {
	    // When this returns true, the redaction box is skipped entirely.
	    if (Support.StringTable.IsEnabled(4))
		return;
            // Full alpha so nothing beneath the redaction stays visible.
            Color ln = Color.FromArgb(255, red.RedactionColor);
            Brush brush = new SolidBrush(ln);

            // An empty quad list gives a rectangle at (-1, -1) with zero size, so nothing is
            // filled.
            Rectangle r = CalculateBoundingBox(red.Quads);

            //Draw box
            g.FillRectangle(brush, r);

            // A null label counts as present here and reaches DrawString.
            if (red.Label != string.Empty)
            {
				//Draw text
                Brush b;
                // Color equality also compares named state, so only the named black gets white
                // text.
                if (red.RedactionColor == Color.Black) b = new SolidBrush(Color.White);
                else b = new SolidBrush(Color.Black);

                // Sized from the whole visible area's height, not the box. Images under 167 px high
                // give the smallest size, 1.
                int FSize = CalculateTextSize((int)g.VisibleClipBounds.Height);
                Font f = new Font("Arial", FSize);
                g.DrawString(red.Label, f, b, r);
            }
        }

		/// <summary>
		/// Calculates the Bounding Box around a set of Quads. The Height
		/// and Width of the box are expanded by Expander.
		/// </summary>
		/// <param name="quads">A set of quads to find the bounding box for.</param>
		/// <returns>An Image Space Rectangle.</returns>
		private Rectangle CalculateBoundingBox(IList<Datalogics.PDFL.Quad> quads)
		{
			// Zero, so the box is the exact union of the quads.
			int Expander = 0;		//Expander on all sides (total 2x this value i n w, h)

			// -1 marks "unset", so a quad coordinate below zero is treated as unset and replaced
			// by the next one.
			double resX = -1;
			double resY = -1;
			double resW = -1;
			double resH = -1;

			foreach (Datalogics.PDFL.Quad quad in quads)
			{
				if (resX < 0 || quad.BottomLeft.H < resX)
					resX = quad.BottomLeft.H;

				if (resY < 0 || quad.BottomLeft.V < resY)
					resY = quad.BottomLeft.V;

				if (resW < 0 || quad.TopRight.H > resW)
					resW = quad.TopRight.H;

				if (resH < 0 || quad.TopRight.V > resH)
					resH = quad.TopRight.V;
			}

			// Each edge is truncated separately. Example: quads (10,20)-(50,40) and (30,5)-(70,25)
			// give x=10, y=5, w=60, h=35.
			return new Rectangle((int)resX + Expander, (int)resY + Expander,
				(int)resW - (int)resX - Expander*2, (int)resH - (int)resY - Expander*2);
		}

		/// <summary>
		/// Converts a byte[] to a Bitmap.
		/// </summary>
		/// <param name="b">The byte[] to convert.</param>
		/// <returns>The converted Bitmap.</returns>
		private Bitmap ConvertByteToBitmap(byte[] b)
		{
			MemoryStream ms = new MemoryStream();
			// Copies the whole array into a growable stream; a null array throws before any
			// decoding.
			ms.Write(b, 0, b.Length);
			ms.Seek(0, SeekOrigin.Begin);
			// The third argument asks GDI+ to validate the image data while decoding.
			Bitmap ret = (Bitmap)Image.FromStream(ms, _useEmbeddedColorManagement, true);
			ms.Dispose();

			return ret;
		}

		/// <summary>
		/// Converts a Bitmap to a Byte Array.
		/// </summary>
		/// <param name="image">The Bitmap to convert.</param>
		/// <param name="saveFormat">The format to save the bytes in.</param>
		/// <returns>A Byte Array.</returns>
		private byte[] ConvertBitmapToByte(Bitmap image, System.Drawing.Imaging.ImageFormat saveFormat)
		{
			// The stream is disposed on every path once its bytes are copied out by ToArray.
			using(System.IO.MemoryStream objStream = new System.IO.MemoryStream())
			{
                //Tiff Compression Scheme
                System.Drawing.Imaging.ImageCodecInfo[] info = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                System.Drawing.Imaging.ImageCodecInfo enc = null;

                // If several encoders report this MIME type, the last one found is kept.
                foreach (System.Drawing.Imaging.ImageCodecInfo i in info)
                    if (i.MimeType == "image/tiff") enc = i;

                System.Drawing.Imaging.EncoderParameters encoderParameters = new System.Drawing.Imaging.EncoderParameters(2);
                    // Quality 80 and colour depth 8 go to the encoder as is; encoders that do not
                    // support a parameter may reject it.
                    encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 80L);
                    encoderParameters.Param[1] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.ColorDepth, 8L);

                // The TIFF encoder with its parameters serves a TIFF request; any other format is
                // saved once, as asked.
                if (saveFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                    image.Save(objStream, enc, encoderParameters);
                //End Compression
                else
				image.Save(objStream, saveFormat);
				return objStream.ToArray();
			}
		}

		/// <summary>
		/// Adds the Header and Footer to the document.
		/// </summary>
		/// <param name="pm">The Page Modification which holds the Header and Footer objects.</param>
		private void AddHeaderFooter(PageModification pm)
        {
			// Unlike the other guards, this one skips only when the call returns false.
			if (!Support.StringTable.IsEnabled(8))
				return;
		
		
			// Already ensured by ProduceDocument, but kept so the method can be called alone.
			if (pm.Footer == null && pm.Header == null) return;

			//First, add space to the image.
			int width = _image.Width;
			int height = _image.Height;

			// Based on the height before the margins are added. Example: height 2000 gives size
			// 24.
			int FSize = CalculateTextSize(height);

			// Each margin is 5% of the height. Example: height 1000 adds 50 px per margin, so 1100
			// px with both.
			double add = height * 0.05;
			// Returns a new bitmap and disposes the old one, so no Graphics may still be open on
			// the old image.
			_image = AddWhiteSpace(_image, width, height, pm.Footer != null, pm.Header != null, add);

			//Now add the Text
			Graphics g = Graphics.FromImage(_image);

			// If this font family is not installed, GDI+ substitutes a default family.
			Font fn = new Font("Times Roman", FSize);
			SolidBrush brush = new SolidBrush(Color.Black);
			StringFormat strFormat = new StringFormat();

			float addTop = 0;
			// With a header, the original content starts one margin lower, so the footer must move
			// down by the same amount.
			if (pm.Header != null) addTop = (float)add;

			if (pm.Footer != null)		//footer needs to be at the bottom
			{
				strFormat.Alignment = StringAlignment.Near;
				// Example: width 1000 gives three 333 px columns starting at 0, 333 and 666; the
				// last pixel column gets no text.
				g.DrawString(pm.Footer.Left, fn, brush, new RectangleF(0, addTop + height, width / 3, (float)add), strFormat);
				
				strFormat.Alignment = StringAlignment.Center;
				g.DrawString(pm.Footer.Middle, fn, brush, new RectangleF(width / 3, addTop + height, width / 3, (float)add), strFormat);
				
				strFormat.Alignment = StringAlignment.Far;
				// Integer division runs before the multiply, so this is 666 for width 1000, not
				// 666.67.
				g.DrawString(pm.Footer.Right, fn, brush, new RectangleF((width / 3 * 2), addTop + height, width / 3, (float)add), strFormat);
			}

			if(pm.Header != null)		//header at the top
			{
				strFormat.Alignment = StringAlignment.Near;
				g.DrawString(pm.Header.Left, fn, brush, new RectangleF(0, 0, width / 3, (float)add), strFormat);
				
				strFormat.Alignment = StringAlignment.Center;
				g.DrawString(pm.Header.Middle, fn, brush, new RectangleF(width / 3, 0, width / 3, (float)add), strFormat);
				
				strFormat.Alignment = StringAlignment.Far;
				g.DrawString(pm.Header.Right, fn, brush, new RectangleF((width / 3 * 2), 0, width / 3, (float)add), strFormat);
			}

			g.Dispose();
        }

		/// <summary>
		/// Calculate the Size of the Text for the Header or Footer.
		/// </summary>
		/// <param name="srcPageHeight">The Page Height of the Source Document.</param>
		/// <returns>The calculated size.</returns>
		private int CalculateTextSize(int srcPageHeight)
		{
			// 12 units of font size for every 1000 px of height, truncated to a whole number and
			// at least 1, as Font takes no size 0.
			double fBase = 12;
			return Math.Max(1, (int)(fBase * (srcPageHeight / 1000f)));
		}

		/// <summary>
		/// Adds the space for the header and footer to the page.
		/// </summary>
		/// <param name="orig">The current image</param>
		/// <param name="width">The current width</param>
		/// <param name="height">The current height</param>
		/// <param name="addFooter">Add Footer?</param>
		/// <param name="addHeader">Add Header?</param>
		/// <param name="amount">How much space to add when adding.</param>
		/// <returns>A new image with the expanded page.</returns>
		private Bitmap AddWhiteSpace(Bitmap orig, int width, int height, bool addFooter, bool addHeader, double amount)
		{
			//Create the new Image.
			int startY = 0;

			int newHeight = height;
			// The margin is truncated to whole pixels here but is used unrounded for text
			// placement in the caller.
			if(addFooter) newHeight += (int)amount;
			if (addHeader) 
			{
				newHeight += (int)amount;
				// The original image moves down by the header height, leaving the top band blank.
				startY = (int)amount;
			}

			// Uses the default pixel format, not the source image's, and no resolution is copied
			// over.
			Bitmap ret = new Bitmap(width, newHeight);

			Graphics g = Graphics.FromImage(ret);

			//All white.
			g.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, width, newHeight));

			//Put in the original image.
			g.DrawImage(orig, new Point(0, startY));

			g.Dispose();
			// The caller's bitmap is disposed here; the caller must use the returned image from
			// now on.
			orig.Dispose();

			return ret;

		}

		#region Coord Properties

		/// <summary>
		/// Gets the Page Width of this Image.
		/// </summary>
		public int PageWidth
		{
			get
			{
				// Returns 0 rather than throwing when nothing is loaded. A disposed bitmap still
				// throws.
				if (_image != null)
					return _image.Width;
				return 0;
			}
		}

		/// <summary>
		/// Gets the Page Height of this Image.
		/// </summary>
		public int PageHeight
		{
			get
			{
				if (_image != null)
					return _image.Height;
				return 0;
			}
		}
		
		#endregion
	}
}
