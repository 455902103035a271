/*
 * Supplies the component's message and setting strings as static read-only properties, each read
 * on demand from the "AnnotationEngine.Literals" resources embedded in this assembly. Most
 * properties get their resource key by passing a fixed integer to
 * Support.StringTable.LookupString, and the last group passes the key name itself. Every lookup
 * goes through one lazily created ResourceManager and the optional Culture override. Only the
 * manager is kept, so each property read does a new GetString call, and a key the manager cannot
 * find comes back as null. ImageAnnotationEngine passes several of these strings to string.Format
 * or to exception constructors.
 */
namespace AnnotationEngine
{
	/// <summary>
	/// A class to manage all text literals in the component
	/// </summary>
	[global::System.Diagnostics.DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class Literals
	{
		
		/// <summary>
		/// The one manager, created on first use by the ResourceManager getter and reused by every
		/// property afterwards.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;
		
		/// <summary>
		/// Passed as the culture argument to every GetString call; it stays null until Culture is
		/// set, and with null the lookups follow the current thread's CurrentUICulture.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		/// <summary>
		/// The constructor is internal and empty; callers use only the static members.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		
		internal Literals()
		{
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get {
				// Creation is lazy and takes no lock, so two threads arriving together may each
				// build a manager; the later assignment replaces the earlier one.
				if (object.ReferenceEquals(resourceMan, null)) {
					// The base name and assembly decide which embedded resources are searched; if
					// none can be found for the culture or its fallbacks, the first GetString
					// throws MissingManifestResourceException.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AnnotationEngine.Literals", typeof(Literals).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get {
				return resourceCulture;
			}
			// The field is static, so a value set here applies to all later lookups through this
			// class on every thread; setting null goes back to each thread's UI culture.
			set {
				resourceCulture = value;
			}
		}

		/// <summary>
		/// The key is worked out on each read by LookupString from the integer given, and the
		/// resulting name is then looked up like any other resource key; the properties down to
		/// ValidateLicenseFailed differ only in that integer.
		/// </summary>
		internal static string APDFLLoadError {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(0), resourceCulture);
			}
		}
		
		internal static string BaseFontSize {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(32), resourceCulture);
			}
		}

		internal static string DAOpenFromFileFailed {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(60), resourceCulture);
			}
		}
		
		internal static string FailedToAddNewFont {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(104), resourceCulture);
			}
		}
		
		internal static string FailedToApplyRedInExternLibrary {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(144), resourceCulture);
			}
		}

		internal static string FailedToCapturePage {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(210), resourceCulture);
			}
		}
		
		internal static string FailedToCloseFile {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(252), resourceCulture);
			}
		}
		
		internal static string FailedToCopyPageRanges {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(290), resourceCulture);
			}
		}

		internal static string FailedToCreateExternLibrary {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(338), resourceCulture);
			}
		}
		
		internal static string FailedToCreateLayer {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(396), resourceCulture);
			}
		}
		
		internal static string FailedToCreateNewPage {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(438), resourceCulture);
			}
		}

		internal static string FailedToCreateRedactionInExternLibrary {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(484), resourceCulture);
			}
		}
		
		internal static string FailedToDeleteAnnotation {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(564), resourceCulture);
			}
		}
		
		internal static string FailedToDeleteLayer {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(616), resourceCulture);
			}
		}
		
		internal static string FailedToDeletePage {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(658), resourceCulture);
			}
		}
		
		internal static string FailedToDrawCapturedPage {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(698), resourceCulture);
			}
		}
		
		internal static string FailedToDrawFooterText {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(750), resourceCulture);
			}
		}
		
		internal static string FailedToDrawHeaderText {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(798), resourceCulture);
			}
		}
		
		internal static string FailedToDrawImage {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(846), resourceCulture);
			}
		}
		
		internal static string FailedToFindParentBookmark {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(884), resourceCulture);
			}
		}
		
		internal static string FailedToFindReadableTextPos {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(940), resourceCulture);
			}
		}
		
		internal static string FailedToFindReplacementChar {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(998), resourceCulture);
			}
		}

		internal static string FailedToGetOriginalImage {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1056), resourceCulture);
			}
		}
		
		internal static string FailedToInitExternLibrary {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1108), resourceCulture);
			}
		}
		
		internal static string FailedToLoadDocInExternLibrary {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1162), resourceCulture);
			}
		}
		
		internal static string FailedToMapRawHexChar {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1226), resourceCulture);
			}
		}
		
		internal static string FailedToMovePage {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1272), resourceCulture);
			}
		}
		
		internal static string FailedToParseCMap {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1308), resourceCulture);
			}
		}

		internal static string FailedToSaveDocInExternLibrary {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1346), resourceCulture);
			}
		}
		
		/// <summary>
		/// SaveToFile formats this with the caught exception's message as argument {0} and throws
		/// the result as an IOException.
		/// </summary>
		internal static string FailedToSaveFile {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1410), resourceCulture);
			}
		}
		
		internal static string FailedToSaveFont {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1446), resourceCulture);
			}
		}

		internal static string FailedToSelectDocument {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1482), resourceCulture);
			}
		}

		internal static string FailedToSelectFont {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1530), resourceCulture);
			}
		}
		
		internal static string FailedToSelectLayer {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1570), resourceCulture);
			}
		}

		internal static string FailedToSetTempFolder {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1612), resourceCulture);
			}
		}

		internal static string FailedToUnloadExternLibrary {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1658), resourceCulture);
			}
		}

		internal static string GutterFontName {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1716), resourceCulture);
			}
		}
		
		/// <summary>
		/// LoadFromFile formats this with the message of whatever exception Image.FromFile or the
		/// Bitmap cast raised, then throws it as an ApplicationException.
		/// </summary>
		internal static string ImageOpenFromFileFailed {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1748), resourceCulture);
			}
		}
		
		/// <summary>
		/// LoadFromStream uses this the same way for failures while decoding the bytes or copying
		/// them into a new Bitmap.
		/// </summary>
		internal static string ImageOpenFromStreamFailed {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1798), resourceCulture);
			}
		}
		
		internal static string InvalidQuickPDFKey {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1852), resourceCulture);
			}
		}

		/// <summary>
		/// ThrowIfFileNotSelected throws this as an IOException whenever the engine's file name is
		/// empty, which is the case before any load and while a load is in progress.
		/// </summary>
		internal static string NoFileLoaded {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1892), resourceCulture);
			}
		}

		internal static string NumberOfWordQuadsError {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1920), resourceCulture);
			}
		}
		
		/// <summary>
		/// NumberOfPages throws this as an IOException when GetFrameCount reports zero frames for
		/// the image's first frame dimension.
		/// </summary>
		internal static string PageCountFailed {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(1968), resourceCulture);
			}
		}
		
		internal static string PageNotSelected {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(2002), resourceCulture);
			}
		}

		internal static string PageNumberOutOfRange {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(2036), resourceCulture);
			}
		}

		internal static string PdfOpenFromFileFailed {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(2080), resourceCulture);
			}
		}
		
		internal static string PdfOpenFromStreamFailed {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(2126), resourceCulture);
			}
		}
		
		internal static string PhrasePosLargerThanStringLength {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(2176), resourceCulture);
			}
		}

		internal static string ValidateLicenseFailed {
			get {
				return ResourceManager.GetString(Support.StringTable.LookupString(2242), resourceCulture);
			}
		}

		/// <summary>
		/// The keys below are plain resource names in Literals.resx, not string-table offsets.
		/// </summary>
		internal static string StreamStatus {
			// The literal must match the entry name in the resource file exactly; ResourceManager
			// compares names case-sensitively unless IgnoreCase is set, and a mismatch returns
			// null instead of throwing.
			get {
				return ResourceManager.GetString("StreamStatus", resourceCulture);
			}
		}

		internal static string FailedToLoadPDFLDocFromFile {
			get {
				return ResourceManager.GetString("FailedToLoadPDFLDocFromFile", resourceCulture);
			}
		}

		internal static string FailedToLoadPDFLDocFromStream {
			get {
				return ResourceManager.GetString("FailedToLoadPDFLDocFromStream", resourceCulture);
			}
		}

		internal static string ExternalLibraryOption {
			get {
				return ResourceManager.GetString("ExternalLibraryOption", resourceCulture);
			}
		}

		internal static string BookMarkNameChange {
			get {
				return ResourceManager.GetString("BookMarkNameChange", resourceCulture);
			}
		}

		internal static string PDFLCouldNotOpenRedactedFile {
			get {
				return ResourceManager.GetString("PDFLCouldNotOpenRedactedFile", resourceCulture);
			}
		}

		internal static string PDFFontName {
			get {
				return ResourceManager.GetString("PDFFontName", resourceCulture);
			}
		}

		internal static string PDFLCouldNotSaveToFile {
			get {
				return ResourceManager.GetString("PDFLCouldNotSaveToFile", resourceCulture);
			}
		}

		/// <summary>
		/// Like the other named keys here, this one goes through the shared manager and Culture, so
		/// it gets the same culture fallback as the integer-keyed properties above.
		/// </summary>
		internal static string PDFLCouldNotSaveToStream {
			get {
				return ResourceManager.GetString("PDFLCouldNotSaveToStream", resourceCulture);
			}
		}
	}
}
