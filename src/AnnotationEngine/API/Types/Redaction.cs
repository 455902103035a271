/*
 * Holds one redaction region: the page quads to cover, a fill colour that starts black, and a
 * label that starts empty. FindExact builds one of these per matched text line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Datalogics.PDFL;
using Color = System.Drawing.Color;

namespace AnnotationEngine.API.Types
{
    public class Redaction
    {
        /// <summary>
        /// Starts null because the constructor does not set it, unlike WordDetail's list; FindExact
        /// always assigns it.
        /// </summary>
        private IList<Quad> quad;
        private Color color;
        private String label;

        public Redaction()
        {
            label = string.Empty;
            color = Color.Black;
        }

        public IList<Quad> Quads
        {
            get { return this.quad; }
            set { this.quad = value; }
        }

        public Color RedactionColor
        {
            get { return this.color; }
            set { this.color = value; }
        }

        public String Label
        {
            get { return this.label; }
            set { this.label = value; }
        }

    }

}
