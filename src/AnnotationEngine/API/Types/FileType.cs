namespace AnnotationEngine.API.Types
{
    /// <summary>
    /// The kinds of document that AnnotationEngineRepository has engines for.
    /// </summary>
    public enum FileType
    {
        PDF,
        Image
    }
}
