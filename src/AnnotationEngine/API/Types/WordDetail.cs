/*
 * Describes one word: its font name, reference, colour and size, the quads that cover it, its
 * text, and two pairs of character positions with a raw text. It also carries ReplaceWith, Remove
 * and PatternCaptureGroup values. CoordPhraseEngine reads only StartPos, EndPos and Quads: it
 * selects words whose range overlaps a matched line and gathers their quads into redactions. The
 * constructor gives every one of the fourteen fields a value: strings empty, numbers zero, colour
 * black, quads an empty list, capture Char and Remove false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Datalogics.PDFL;
using Color = System.Drawing.Color;

namespace AnnotationEngine.API.Types
{
    public class WordDetail
    {
        private String name;
        private Int32 reference;
        private Color color;
        private Double size;
        /// <summary>
        /// One word can carry several quads; FindWordBoundaries copies all of them, in list order,
        /// into the result.
        /// </summary>
        private IList<Quad> quad;
        private String text;
        /// <summary>
        /// FindWordBoundaries compares these with offsets into the page's readable text, which
        /// includes spaces and newlines, so they must use the same indexing.
        /// </summary>
        private Int32 startPos;
        private Int32 endPos;
        /// <summary>
        /// Kept separately from StartPos, EndPos and Text; the phrase search does not read the raw
        /// values.
        /// </summary>
        private Int32 rawstartPos;
        private Int32 rawendPos;
        private String rawtext;
        private String replaceWith;
        private CaptureType capture;
        private Boolean remove;

        public WordDetail()
        {
            name = string.Empty;
            reference = 0;
            color = Color.Black;
            size = 0;
            // An empty list rather than null lets FindWordBoundaries loop over Quads for a word
            // that has none.
            quad = new List<Quad>();
            startPos = 0;
            endPos = 0;
            rawstartPos = 0;
            rawendPos = 0;
            rawtext = string.Empty;
            replaceWith = string.Empty;
            text = string.Empty;
            capture = CaptureType.Char;
            remove = false;
        }

        public String FontName
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public Int32 FontReference
        {
            get { return this.reference; }
            set { this.reference = value; }
        }

        public Color TextColor
        {
            get { return this.color; }
            set { this.color = value; }
        }

        public Double TextSize
        {
            get { return this.size; }
            set { this.size = value; }
        }

        public String Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public IList<Quad> Quads
        {
            get { return this.quad; }
            set { this.quad = value; }
        }

        /// <summary>
        /// A word is picked for a line when this falls inside the line's inclusive range.
        /// </summary>
        public Int32 StartPos
        {
            get { return this.startPos; }
            set { this.startPos = value; }
        }

        /// <summary>
        /// Also picks the word when it falls inside the range, even if StartPos lies before the
        /// range.
        /// </summary>
        public Int32 EndPos
        {
            get { return this.endPos; }
            set { this.endPos = value; }
        }

        public Int32 RawStartPos
        {
            get { return this.rawstartPos; }
            set { this.rawstartPos = value; }
        }

        public Int32 RawEndPos
        {
            get { return this.rawendPos; }
            set { this.rawendPos = value; }
        }

        public String RawText
        {
            get { return this.rawtext; }
            set { this.rawtext = value; }
        }

        public String ReplaceWith
        {
            get { return this.replaceWith; }
            set { this.replaceWith = value; }
        }

        public Boolean Remove
        {
            get { return this.remove; }
            set { this.remove = value; }
        }

        public CaptureType PatternCaptureGroup
        {
            get { return this.capture; }
            set { this.capture = value; }
        }

    }

}
