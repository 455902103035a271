using System.Collections.Generic;
using AnnotationEngine.API.Types;

namespace AnnotationEngine.API.Engine
{
    /// <summary>
    /// What every annotation engine offers: load a document, set its page modifications and
    /// save the result.
    /// </summary>
    public interface IAnnotationEngine
    {
        IList<PageModification> PageModifications { get; set; }

        string FileName { get; }

        int NumberOfPages { get; }

        string Warnings { get; }

        void LoadFromFile(string fileName);

        void LoadFromStream(byte[] objData);

        void ProduceDocument();

        void SaveToFile(string fileName);

        byte[] SaveToStream();
    }
}
