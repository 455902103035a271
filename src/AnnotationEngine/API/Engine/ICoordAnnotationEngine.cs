namespace AnnotationEngine.API.Engine
{
    /// <summary>
    /// An annotation engine that also gives the size of its page.
    /// </summary>
    public interface ICoordAnnotationEngine : IAnnotationEngine
    {
        int PageWidth { get; }

        int PageHeight { get; }
    }
}
