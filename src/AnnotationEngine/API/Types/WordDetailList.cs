namespace AnnotationEngine.API.Types
{
	using System.Collections.Generic;


	/// <summary>
	/// Stores a collection of the word details of a entire page.
	/// </summary>
	public class WordDetailList
	{
		
		/// <summary>
		/// Replaced wholesale by the setter, so callers may see a different list than the one
		/// created here.
		/// </summary>
		IList<WordDetail> _wordDetails;
		/// <summary>
		/// Zero until a caller sets it; nothing here checks the value against a real page range.
		/// </summary>
		int _pageNumber;

		/// <summary>
		/// Initializes a new instance of the WordDetailList class.
		/// </summary>
		public WordDetailList()
		{
			// Starts empty rather than null, so a new instance can be enumerated before
			// WordDetails is assigned.
			_wordDetails = new List<WordDetail>();
			_pageNumber = 0;
		}


		/// <summary>
		/// Gets/sets the WordDetails of this DetailsList.
		/// </summary>
		public IList<WordDetail> WordDetails
		{
			get { return _wordDetails; }
			set { _wordDetails = value; }
		}

		/// <summary>
		/// Gets/sets the the page to which this DetailsList applies.
		/// </summary>
		public int PageNumber
		{
			get { return _pageNumber; }
			set { _pageNumber = value; }
		}
	}
}
