using System;
using System.Collections.Generic;
using AnnotationEngine.API.Types;
using AnnotationEngine.Domain.Engine;

namespace AnnotationEngine.API.Phrase
{
    /// <summary>
    /// Finds a phrase on a page and returns the redaction areas that cover it.
    /// </summary>
    public interface IPhraseEngine
    {
        IList<Redaction> FindExact(PdfAnnotationEngine pdfEngine, String phrase, Int32 pageNumber);
    }
}
