namespace AnnotationEngine.API.Types
{
    /// <summary>
    /// The pattern capture group of a WordDetail.
    /// </summary>
    public enum CaptureType
    {
        Char
    }
}
