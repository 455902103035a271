using System.Collections.Generic;
using AnnotationEngine;

namespace AnnotationEngine.API.Types
{
    /// <summary>
    /// This is the PageModification class. It will hold the data for modifing a page. That include Redactions.
    /// </summary>
    public class PageModification
    {
        /// <summary>
        /// Creates a page modification with no highlights and no redactions.
        /// </summary>
        public PageModification()
        {
            // Starts with empty lists so that callers can read Count without a null check.
            _highlights = new List<Highlight>();
            _redactions = new List<Redaction>();
            _pageNumber = 0;
            _remove = false;
        }

        private int _pageNumber;
        /// <summary>
        /// This will hold page number that needs to be redacted
        /// </summary>
        public int PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        private IList<Redaction> _redactions;
        public IList<Redaction> Redactions
        {
            get { return _redactions; }
            set { _redactions = value; }
        }

        private IList<Highlight> _highlights;
        public IList<Highlight> Highlights
        {
            get { return _highlights; }
            set { _highlights = value; }
        }

        private bool _remove;
        public bool Remove
        {
            get { return _remove; }
            set { _remove = value; }
        }

        private Stamp _footer;
        /// <summary>
        /// Null means no footer is added. A stamp with every column empty adds an empty text
        /// element.
        /// </summary>
        public Stamp Footer
        {
            get { return _footer; }
            set { _footer = value; }
        }

        private Stamp _header;
        public Stamp Header
        {
            get { return _header; }
            set { _header = value; }
        }

    }
}
