using AnnotationEngine.API.Engine;
using AnnotationEngine.API.Phrase;
using AnnotationEngine.API.Types;
using AnnotationEngine.Domain.Engine;
using AnnotationEngine.Domain.Phrase;

namespace AnnotationEngine
{
    /// <summary>
    /// Repository Class to get instances of various concrete IAnnotationEngine implementations based on File type
    /// </summary>
    public static class AnnotationEngineRepository
    {
        /// <summary>
        /// Method to return an instance of IAnnotationEngine based on a specified FileType
        /// </summary>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public static IAnnotationEngine NewHandler(FileType fileType)
        {
            // Stays null for file types that have no engine, so callers must check the result.
            IAnnotationEngine annotationEngine = null;

            switch (fileType)
            {
                case FileType.PDF:
                    annotationEngine = new PdfAnnotationEngine();
                    break;

                // Images get their own annotation engine but have no phrase engine below.
                case FileType.Image:
                    annotationEngine = new ImageAnnotationEngine();
                    break;

                default:
                    break;
            }

            return annotationEngine;
        }

        /// <summary>
        /// Only PDF has a phrase engine; any other file type returns null.
        /// </summary>
        public static IPhraseEngine NewPhraseHandler(FileType fileType)
        {
            IPhraseEngine annotationEngine = null;

            switch (fileType)
            {
                case FileType.PDF:
                    annotationEngine = new CoordPhraseEngine();
                    break;
                
                default:
                    break;
            }

            return annotationEngine;

        }
    }
}
