namespace AnnotationEngine.API.Types
{
	using System.Drawing;

	/// <summary>
	/// Holds a Highlight for a document.
	/// </summary>
	public class Highlight
	{
		/// <summary>
		/// Image pixel coordinates, drawn as is by the image engine with no clamping.
		/// </summary>
		Rectangle _boundingBox;
		/// <summary>
		/// The image engine replaces alpha with 128, so any alpha set here is ignored there.
		/// </summary>
		Color _highlightColor;

		/// <summary>
		/// Gets/sets the Bounding Box of this highlight object.
		/// </summary>
		public Rectangle BoundingBox
		{
			get { return _boundingBox; }
			set { _boundingBox = value; }
		}

		/// <summary>
		/// Gets/sets the Highlight Color.
		/// </summary>
		public Color HighlightColor
		{
			get { return _highlightColor; }
			set { _highlightColor = value; }
		}

		/// <summary>
		/// Initializes a new instance of the Highlight class.
		/// </summary>
		public Highlight()
		{
		}
	}
}
