/*
 * Redacts every exact match of a phrase in a PDF. It loads the first argument through the
 * repository's PDF engine and asks the phrase engine for the redaction areas of the second
 * argument on each page. It then gives the engine one modification per page and saves the result
 * to the third argument. The exit code is 2 when there are not exactly three arguments, 1 when an
 * ApplicationException comes out and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using AnnotationEngine;
using AnnotationEngine.API.Engine;
using AnnotationEngine.API.Phrase;
using AnnotationEngine.API.Types;
using AnnotationEngine.Domain.Engine;

/// <summary>
/// Redacts every place a phrase stands in a PDF: Example.exe input.pdf "phrase" output.pdf
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: Example.exe input.pdf \"phrase\" output.pdf");
            return 2;
        }

        try
        {
            IAnnotationEngine engine = AnnotationEngineRepository.NewHandler(FileType.PDF);
            IPhraseEngine phrases = AnnotationEngineRepository.NewPhraseHandler(FileType.PDF);
            engine.LoadFromFile(args[0]);

            List<PageModification> modifications = new List<PageModification>();
            int found = 0;
            // Pages are numbered from 1 through NumberOfPages, and that one-based number is what
            // FindExact and PageNumber receive.
            for (int page = 1; page <= engine.NumberOfPages; page++)
            {
                PageModification modification = new PageModification { PageNumber = page };
                // FindExact takes the concrete PdfAnnotationEngine, so the interface is cast back;
                // a handler of another type would throw InvalidCastException, which the catch
                // below does not take.
                modification.Redactions = phrases.FindExact((PdfAnnotationEngine)engine, args[1], page);
                found += modification.Redactions.Count;
                // Pages without a match still get an empty modification, so modifications.Count in
                // the message is the page count.
                modifications.Add(modification);
            }
            engine.PageModifications = modifications;
            engine.SaveToFile(args[2]);

            Console.WriteLine("Redacted \"{0}\" in {1} place(s) on {2} page(s) of {3} into {4}.", args[1], found, modifications.Count, args[0], args[2]);
            return 0;
        }
        catch (ApplicationException error)
        {
            // The engines' constructors run the licence check; without a licence this is its refusal.
            Console.Error.WriteLine("AnnotationEngine: " + error.Message);
            return 1;
        }
    }
}
