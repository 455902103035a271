namespace AnnotationEngine.API.Phrase
{
    /// <summary>
    /// A phrase engine that finds the phrase by the coordinates of the page's words.
    /// </summary>
    public interface ICoordPhraseEngine : IPhraseEngine
    {
    }
}
