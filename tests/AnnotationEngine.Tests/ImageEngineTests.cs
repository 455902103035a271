using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using AnnotationEngine.API.Types;
using AnnotationEngine.Domain.Engine;
using Xunit;
using Point = Datalogics.PDFL.Point;
using Quad = Datalogics.PDFL.Quad;

namespace AnnotationEngine.Tests
{
    public class ImageEngineTests
    {
        /// <summary>
        /// A PNG of one colour, 1000 px high so that label and stamp text are 12 points.
        /// </summary>
        private static byte[] Png(Color fill, int width = 600, int height = 1000)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (MemoryStream stream = new MemoryStream())
            {
                graphics.Clear(fill);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// An uncompressed RGB TIFF, 100 px square, with one page of one colour for each colour given.
        /// </summary>
        private static byte[] Tiff(params Color[] pages)
        {
            // Layout per page: a 114-byte directory (2 + 9 × 12 + 4), then 6 bytes for the three
            // bits-per-sample values, then 100 × 100 × 3 = 30000 pixel bytes.
            const int side = 100, entries = 9, directory = 2 + entries * 12 + 4, pixels = side * side * 3;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // Little-endian TIFF header, followed by the offset of the first directory, which
            // starts right after these 8 bytes.
            writer.Write(0x002A4949);
            writer.Write(8);
            for (int p = 0; p < pages.Length; p++)
            {
                int start = (int)stream.Position;
                writer.Write((short)entries);
                // Each entry is tag, field type, count and value. Bits-per-sample has three values
                // that do not fit in the 4-byte value field, so its entry holds the offset of the
                // 6 bytes written after the directory instead.
                foreach (int[] tag in new[] { new[] { 256, 3, 1, side }, new[] { 257, 3, 1, side }, new[] { 258, 3, 3, start + directory },
                    new[] { 259, 3, 1, 1 }, new[] { 262, 3, 1, 2 }, new[] { 273, 4, 1, start + directory + 6 }, new[] { 277, 3, 1, 3 },
                    new[] { 278, 3, 1, side }, new[] { 279, 4, 1, pixels } })
                {
                    writer.Write((short)tag[0]);
                    writer.Write((short)tag[1]);
                    writer.Write(tag[2]);
                    writer.Write(tag[3]);
                }
                // Offset of the next page's directory, or 0 after the last page. For the first
                // page this is 8 + 114 + 6 + 30000 = 30128.
                writer.Write(p + 1 < pages.Length ? start + directory + 6 + pixels : 0);
                // The three bits-per-sample shorts, 8, 8 and 8, at start + directory, where the
                // tag entry points.
                writer.Write(0x00080008);
                writer.Write((short)8);
                for (int i = 0; i < side * side; i++)
                    writer.Write(new[] { pages[p].R, pages[p].G, pages[p].B });
            }
            return stream.ToArray();
        }

        private static Bitmap Produce(byte[] image, PageModification modification)
        {
            // Only page 1 exists in a single-image file, so the modification is pinned to it.
            // SaveToStream without a format gives PNG, as SaveWritesTheFormatAskedFor checks, so
            // the pixels read back are not lossy.
            ImageAnnotationEngine engine = Fixtures.ImageEngine();
            engine.LoadFromStream(image);
            modification.PageNumber = 1;
            engine.PageModifications = new List<PageModification> { modification };
            engine.ProduceDocument();
            return new Bitmap(new MemoryStream(engine.SaveToStream()));
        }

        /// <summary>
        /// Quad coordinates are pixels with y growing downward: the redaction test finds the box
        /// colour at rows between top and bottom.
        /// </summary>
        private static Redaction Box(int left, int top, int right, int bottom, Color color, string label)
        {
            return new Redaction
            {
                Quads = new List<Quad> { new Quad(new Point(left, top), new Point(right, top), new Point(left, bottom), new Point(right, bottom)) },
                RedactionColor = color,
                Label = label
            };
        }

        /// <summary>
        /// Counts matching pixels in area. Right and Bottom are exclusive.
        /// </summary>
        private static int Count(Bitmap bitmap, Rectangle area, Func<Color, bool> match)
        {
            int count = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (match(bitmap.GetPixel(x, y)))
                        count++;
            return count;
        }

        [Fact]
        public void LoadGivesThePagesAndTheSizeOfTheImage()
        {
            string path = Fixtures.TempFile(Png(Color.White, 320, 200));
            ImageAnnotationEngine fromFile = Fixtures.ImageEngine();
            fromFile.LoadFromFile(path);
            ImageAnnotationEngine fromStream = Fixtures.ImageEngine();
            fromStream.LoadFromStream(File.ReadAllBytes(path));
            // A GIF has a palette, so this also loads an indexed-colour image.
            MemoryStream gif = new MemoryStream();
            Image.FromFile(path).Save(gif, ImageFormat.Gif);
            ImageAnnotationEngine fromPalette = Fixtures.ImageEngine();
            fromPalette.LoadFromStream(gif.ToArray());

            Assert.Equal(path, fromFile.FileName);
            // An engine loaded from bytes still reports a file name.
            Assert.NotEqual("", fromStream.FileName);
            foreach (ImageAnnotationEngine engine in new[] { fromFile, fromStream, fromPalette })
                Assert.Equal(new[] { 1, 320, 200 }, new[] { engine.NumberOfPages, engine.PageWidth, engine.PageHeight });
        }

        [Fact]
        public void EachPageOfAMultiPageTiffIsCountedAndAnnotated()
        {
            ImageAnnotationEngine engine = Fixtures.ImageEngine();
            engine.LoadFromFile(Fixtures.TempFile(Png(Color.White, 100, 100)));
            Assert.Equal(1, engine.NumberOfPages);
            // Loading a second file replaces the first, so the count changes from 1 to 3. The
            // count of 3 also shows that the hand-built directory chain is read to its end.
            engine.LoadFromFile(Fixtures.TempFile(Tiff(Color.Red, Color.Lime, Color.Blue)));
            Assert.Equal(3, engine.NumberOfPages);
            PageModification second = new PageModification { PageNumber = 2 };
            second.Redactions.Add(Box(10, 10, 50, 50, Color.Black, ""));
            engine.PageModifications = new List<PageModification> { second };

            engine.ProduceDocument();
            string output = Path.GetTempFileName();
            engine.SaveToFile(output, ImageFormat.Tiff);

            using (Bitmap result = new Bitmap(output))
            {
                // Page 1 has no modification and keeps its colour.
                Assert.Equal(Color.Red.ToArgb(), result.GetPixel(20, 20).ToArgb());
                result.SelectActiveFrame(FrameDimension.Page, 1);
                // (20, 20) lies in the 10..50 box on page 2; (80, 80) lies outside it.
                Assert.Equal(new[] { Color.Black.ToArgb(), Color.Lime.ToArgb() }, new[] { result.GetPixel(20, 20).ToArgb(), result.GetPixel(80, 80).ToArgb() });
            }
        }

        [Fact]
        public void RedactionPaintsItsBoxAndWritesItsLabelInTheOppositeColour()
        {
            PageModification modification = new PageModification();
            // Wide glyphs give the label enough pixels to exceed the count of 20.
            modification.Redactions.Add(Box(50, 100, 350, 300, Color.Black, "WWWW"));
            modification.Redactions.Add(Box(50, 500, 350, 700, Color.Red, "WWWW"));

            using (Bitmap result = Produce(Png(Color.White), modification))
            {
                Assert.Equal(Color.Black.ToArgb(), result.GetPixel(340, 290).ToArgb());
                // The label on black must be light and the label on red must be dark. The corner
                // sample is expected to be free of label text.
                Assert.True(Count(result, new Rectangle(50, 100, 300, 200), c => c.R > 200) > 20);
                Assert.Equal(Color.Red.ToArgb(), result.GetPixel(340, 690).ToArgb());
                Assert.True(Count(result, new Rectangle(50, 500, 300, 200), c => c.R < 60) > 20);
                Assert.Equal(Color.White.ToArgb(), result.GetPixel(400, 50).ToArgb());
            }
        }

        [Fact]
        public void HighlightTintsItsBoxWithItsColourAtHalfStrength()
        {
            PageModification modification = new PageModification();
            modification.Highlights.Add(new Highlight { BoundingBox = new Rectangle(400, 500, 100, 100), HighlightColor = Color.Yellow });

            using (Bitmap result = Produce(Png(Color.White), modification))
            {
                Color tinted = result.GetPixel(450, 550);
                // Yellow over white at half strength keeps red and green at 255 and brings blue to
                // about 255 / 2 ≈ 127. The range allows for rounding.
                Assert.Equal(new[] { 255, 255 }, new int[] { tinted.R, tinted.G });
                Assert.InRange(tinted.B, 120, 135);
                // Row 450 is above the box, which spans rows 500 to 599.
                Assert.Equal(Color.White.ToArgb(), result.GetPixel(450, 450).ToArgb());
            }
        }

        [Fact]
        public void FooterAndHeaderAddWhiteBandsHoldingTheirTexts()
        {
            PageModification modification = new PageModification
            {
                Header = new Stamp { Left = "Left", Middle = "Middle", Right = "Right" },
                Footer = new Stamp { Left = "Left", Middle = "Middle", Right = "Right" }
            };

            using (Bitmap result = Produce(Png(Color.Gray), modification))
            {
                // A 50-px band at top and bottom: 1000 + 2 × 50. Rows 50 and 1049 are the first
                // and last rows of the original image.
                Assert.Equal(1100, result.Height);
                Assert.Equal(Color.Gray.ToArgb(), result.GetPixel(300, 50).ToArgb());
                Assert.Equal(Color.Gray.ToArgb(), result.GetPixel(300, 1049).ToArgb());
                foreach (int top in new[] { 0, 1050 })
                {
                    // The right edge of each band holds no text and stays white.
                    Assert.Equal(Color.White.ToArgb(), result.GetPixel(599, top + 45).ToArgb());
                    foreach (int left in new[] { 0, 200, 400 })
                        Assert.True(Count(result, new Rectangle(left, top, 200, 50), c => c.R < 100) > 10);
                }
            }
        }

        [Fact]
        public void SaveWritesTheFormatAskedFor()
        {
            Func<ImageAnnotationEngine> loaded = () =>
            {
                ImageAnnotationEngine engine = Fixtures.ImageEngine();
                engine.LoadFromStream(Png(Color.White, 120, 100));
                return engine;
            };
            string png = Path.GetTempFileName(), bmp = Path.GetTempFileName();
            // Without a format, both file and stream saves give PNG.
            loaded().SaveToFile(png);
            loaded().SaveToFile(bmp, ImageFormat.Bmp);
            byte[] pngStream = loaded().SaveToStream();
            byte[] tiffStream = loaded().SaveToStream(ImageFormat.Tiff);

            Assert.Equal(ImageFormat.Png.Guid, Image.FromFile(png).RawFormat.Guid);
            Assert.Equal(ImageFormat.Bmp.Guid, Image.FromFile(bmp).RawFormat.Guid);
            Assert.Equal(ImageFormat.Png.Guid, Image.FromStream(new MemoryStream(pngStream)).RawFormat.Guid);
            Assert.Equal(ImageFormat.Tiff.Guid, Image.FromStream(new MemoryStream(tiffStream)).RawFormat.Guid);
        }

        [Fact]
        public void NothingLoadedOrNoImageFails()
        {
            ImageAnnotationEngine empty = Fixtures.ImageEngine();
            // Producing or saving with nothing loaded fails with IOException.
            Assert.Throws<IOException>(() => empty.ProduceDocument());
            Assert.Throws<IOException>(() => empty.SaveToFile(Path.GetTempFileName()));

            // The message formats are hidden in the string table and stay null here, so the
            // failure is not asserted by type or text.
            ImageAnnotationEngine notAnImage = Fixtures.ImageEngine();
            Assert.ThrowsAny<Exception>(() => notAnImage.LoadFromFile(Fixtures.TempFile(new byte[] { 1, 2, 3 })));
            // A failed load leaves no file name behind.
            Assert.Equal("", notAnImage.FileName);
        }
    }
}
