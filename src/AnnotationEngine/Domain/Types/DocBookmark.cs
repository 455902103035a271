namespace AnnotationEngine.Domain.Types
{
	using AnnotationEngine.API.Types;

	/// <summary>
	/// A Helper class for holding Bookmark information (allows us to only look at the doc
	/// once when saving it out later).
	/// </summary>
	class DocBookmark
	{ 
		//--Attributes
		private string _title;
		/// <summary>
		/// -1 for a top-level bookmark, otherwise the SourceID of the parent bookmark.
		/// </summary>
		private int _parentId;
		private int _destPage;
		private int _style;
		/// <summary>
		/// Key that links children to a parent through ParentID; expected to be unique in one set.
		/// </summary>
		private int _sourceId;
		private int _destId;
		/// <summary>
		/// Sets the order of insertion, so a parent must come before its children.
		/// </summary>
		private int _order;

		//--Constructors
		public DocBookmark(int sourceId, string title, int parentId, int destinationPage, 
			int style, int destinationId, int order)
		{
			_sourceId = sourceId;
			_title = title;
			_parentId = parentId;
			_destPage = destinationPage;
			_style = style;
			_destId = destinationId;
			_order = order;
		}

		/// <summary>
		/// Leaves the title null and all numbers 0, so a parent of 0 is not the same as top level
		/// (-1).
		/// </summary>
		public DocBookmark()
		{
		}

		/// <summary>
		/// Title and destination stay unset; the caller fills them before the bookmark is written.
		/// </summary>
		public DocBookmark(int sourceId, int parentId, int order)
		{
			_sourceId = sourceId;
			_parentId = parentId;
			_order = order;
		}

		//--Properties
		/// <summary>
		/// Gets/sets the Title of this Bookmark.
		/// </summary>
		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		/// <summary>
		/// Gets/sets the ID of the Parent. If bookmark is at TOC top level, this is
		/// -1 otherwise it is the Source ID of this parent (also a bookmark).
		/// </summary>
		public int ParentID
		{
			get { return _parentId; }
			set { _parentId = value; }
		}

		/// <summary>
		/// Gets/sets the Destination Page (of doc) the Bookmark points to.
		/// </summary>
		public int DestinationPage
		{
			get { return _destPage; }
			set { _destPage = value; }
		}

		/// <summary>
		/// Gets/sets the Bookmark Style (PDF Bold, Italic, Color).
		/// </summary>
		public int Style
		{
			get { return _style; }
			set { _style = value; }
		}

		/// <summary>
		/// Gets/sets the Source ID (a way to map to our bookmark array).
		/// </summary>
		public int SourceID
		{
			get { return _sourceId; }
			set { _sourceId = value; }
		}

		/// <summary>
		/// Gets/sets the Destination ID (not currently used).
		/// </summary>
		public int DestinationID
		{
			get { return _destId; }
			set { _destId = value; }
		}

		/// <summary>
		/// Gets/sets the Order of the Bookmark (order to insert bookmarks).
		/// </summary>
		public int Order
		{
			get { return _order; }
			set { _order = value; }
		}
	}
}
