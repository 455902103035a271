/*
 * Finds every case-insensitive occurrence of a phrase on one PDF page and returns a Redaction for
 * each text line an occurrence spans, holding the quads of that line's words. FindExact loads the
 * page's words and readable text through a PdfAnnotationEngine and caches them with the page
 * number. It matches against a copy of the text that keeps only letters and digits, so spacing and
 * punctuation don't matter. Match offsets are mapped back into the full text and split at
 * newlines. Each line's range then selects WordDetail entries by StartPos and EndPos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Datalogics.PDFL;
using AnnotationEngine.API.Phrase;
using AnnotationEngine.Domain.Engine;
using AnnotationEngine.API.Types;

using Graphics = System.Drawing.Graphics;
using Color = System.Drawing.Color;
using System.Drawing;


namespace AnnotationEngine.Domain.Phrase
{
    public class CoordPhraseEngine : ICoordPhraseEngine, IPhraseEngine, IDisposable
    {
        //members
        private Int32 currentpage;
        /// <summary>
        /// readableTextNoSpaces is readableText with only letters and digits kept; its indices are
        /// turned back into readableText indices by Position_In_AllWords_In_orginal_readable_text.
        /// </summary>
        private String readableText;
        private String readableTextNoSpaces;
        private IList<WordDetail> WordDetails;

        //constructor
        public CoordPhraseEngine()
        {
            // -1 marks that no page is cached yet, so the first FindExact call loads text.
            currentpage = -1;
            readableText = string.Empty;
            readableTextNoSpaces = string.Empty;
            WordDetails = new List<WordDetail>();
        }

        public IList<Redaction> FindExact(PdfAnnotationEngine pdfEngine, String phrase, Int32 pageNumber)
        {
            // Matches a placeholder written as "(?<PageNumber>(" digits "))" inside the phrase;
            // only the whole match is used.
            String patternString = @"(\(\?\<PageNumber\>\()(?<PageNumber>\d+)(\)\))";
            List<Redaction> rects = new List<Redaction>();

            // Text is reloaded only when the page changes; repeated searches on one page reuse
            // WordDetails and both text strings.
            if (pageNumber != currentpage)
            {
                WordDetails.Clear();
                using (Library l = new Library())
                {
                    Document doc = null;
                    doc = pdfEngine.LoadDocumentFromSource(doc);
                    IList<Word> Words = pdfEngine.GetPageWordsFromWordFinder(doc, pageNumber);
                    WordDetails = pdfEngine.GetWordDetails(Words);
                    readableText = pdfEngine.ExtractReadableText(Words);
                    doc.Close();
                    doc.Dispose();
                }
                readableTextNoSpaces = RemoveSpaces(readableText);
                currentpage = pageNumber;
            }
            // The phrase is reduced to letters and digits only, so "Page 1, of" is searched as
            // "Page1of". The page-number placeholder is looked for before, as this drops its symbols.
            String phraseToCheck = phrase.Replace("\r", "");
            String placeholder = Regex.Match(phraseToCheck, patternString).Value;
            phraseToCheck = RemoveSpaces(phraseToCheck);
            phraseToCheck = phraseToCheck.Replace("\r\\n", "\r\\s*\\n");
            String regexString = "";

            if (placeholder.Length > 0)
            {
                // E.g. "Page (?<PageNumber>(3)) of" strips to "PagePageNumber3of"; "PageNumber3"
                // becomes a group matching Roman letters or digits, so "Page12of" in the page text
                // matches.
                regexString = "(" +
                phraseToCheck.Replace(RemoveSpaces(placeholder), "(?<PageNumber>[I|V|X|L|C|M]*|\\d*)")  +
                ")";
                // The group name does not affect the result, since only m.Value is read.
                if (regexString.Contains("PageNumber"))
                    regexString = regexString.Replace("PageNumber", "PageNumberStart");

                Match m = Regex.Match(readableTextNoSpaces, regexString);
                // Regex.Match gives the first match only, so the literal searched below carries
                // that one number; without a match the stripped phrase is searched unchanged.
                if (m.Success)
                    phraseToCheck = m.Value;
            }
                
            // A phrase with no letters or digits reduces to empty and yields no redactions.
            bool foundPhrase = phraseToCheck.Length > 0 && !(readableTextNoSpaces.ToLower().IndexOf(phraseToCheck.ToLower()) < 0);

            int cursorPos = 0;
            while (foundPhrase && cursorPos < readableTextNoSpaces.Length)
            {

                int postion_in_allwords_from_orginal_readable_text_No_Spaces = readableTextNoSpaces.ToLower().IndexOf(phraseToCheck.ToLower(), cursorPos);

                if (postion_in_allwords_from_orginal_readable_text_No_Spaces >= 0)
                {
                    // Inclusive index of the match's last character in the stripped text.
                    int endPos = postion_in_allwords_from_orginal_readable_text_No_Spaces + phraseToCheck.Length - 1;

                    int startPosWithSpaces = Position_In_AllWords_In_orginal_readable_text(readableText, postion_in_allwords_from_orginal_readable_text_No_Spaces);
                    int endPosWithSpaces = Position_In_AllWords_In_orginal_readable_text(readableText, endPos);

                    // Spans from the first to the last matched character in readableText, keeping
                    // the spaces, punctuation and newlines between them.
                    string matchedText = readableText.Substring(startPosWithSpaces, endPosWithSpaces - startPosWithSpaces + 1);
                    String[] matchedLines = matchedText.Split(new String[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    int lineCurpos = 0; 
                    foreach (string aLine in matchedLines)
                    {
                        IList<Quad> quads = this.FindWordBoundaries(readableText, startPosWithSpaces + lineCurpos, (startPosWithSpaces + lineCurpos + aLine.Length -1), this.WordDetails);
                        Redaction r = new Redaction();
                        r.Quads = quads;
                        r.RedactionColor = Color.Black;
                        rects.Add(r);
                        // The offset moves by the line length plus the "\n" it was split on.
                        lineCurpos += aLine.Length + "\n".Length;
                    }

                    // The search resumes after the whole match, so overlapping hits are skipped:
                    // "aa" in "aaa" is found once.
                    cursorPos = endPos + 1;
                }
                else
                {
                    cursorPos = readableTextNoSpaces.Length;
                }
            }
            return rects;
        }

        /// <summary>
        /// Keeps each word whose StartPos lies in the inclusive range, or else whose EndPos does,
        /// and returns all their quads in list order.
        /// </summary>
        private IList<Quad> FindWordBoundaries(String text, Int32 startPos, Int32 endPos, IList<WordDetail> wordList)
        {
            IEnumerable<WordDetail> words = wordList.Where(
                delegate(WordDetail words1)
                {
                    return (words1.StartPos >= startPos && words1.StartPos <= endPos) ? true :
                        (words1.EndPos < startPos) ? false : words1.EndPos <= endPos;
                });

            IList<Quad> quads = new List<Quad>();

            foreach (WordDetail w in words)
            {
                foreach (Quad q in w.Quads)
                    quads.Add(q);
            }


            return quads;
           
        }

        /// <summary>
        /// Same word selection as FindWordBoundaries, but merged into one box from the lowest
        /// BottomLeft and highest TopRight coordinates.
        /// </summary>
        private Rectangle FindBoundaries(String text, Int32 startPos, Int32 endPos, IList<WordDetail> wordList)
        {
            IEnumerable<WordDetail> words = wordList.Where(
                delegate(WordDetail words1)
                {
                    return (words1.StartPos >= startPos && words1.StartPos <= endPos) ? true:
                        (words1.EndPos < startPos) ? false:words1.EndPos <= endPos;
                });

            // -1 means not yet set; with no words all four stay -1, giving Rectangle(0, 0, -2,
            // -2).
            double left = -1, right = -1, bottom = -1, top = -1;

            foreach (WordDetail w in words)
            {
                foreach (Quad q in w.Quads)
                {
                    if (left < 0 || q.BottomLeft.H < left)
                        left = q.BottomLeft.H;
                    if (bottom < 0 || q.BottomLeft.V < bottom)
                        bottom = q.BottomLeft.V;
                    if (right < 0 || q.TopRight.H > right)
                        right = q.TopRight.H;
                    if (top < 0 || q.TopRight.V > top)
                        top = q.TopRight.V;
                }
            }
            // Shrinks the box by one unit per side after truncation: left 10.7 and right 50.2 give
            // x 11 and width 38.
            Int32 margin = 1;
            return new Rectangle((int)left + margin, (int)bottom + margin, (int)right - (int)left - margin * 2, (int)top - (int)bottom - margin * 2);
            
        }

        /// <summary>
        /// Keeps only letters and digits, so spaces, punctuation and newlines all go: "a-b\nc"
        /// gives "abc".
        /// </summary>
        private String RemoveSpaces(String text)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
                if (Char.IsLetterOrDigit(text, i))
                    sb.Append(text[i]);
            return sb.ToString();
        }

        /// <summary>
        /// Returns the index in text of the character at the given stripped index. For text "a b"
        /// and index 1, 'a' counts one, the space is skipped, 'b' counts two, and the result is 2.
        /// </summary>
        private Int32 Position_In_AllWords_In_orginal_readable_text(String text, Int32 start_position_from_match)
        {
            if (start_position_from_match > text.Length)
                throw new ArgumentException(AnnotationEngine.Literals.PhrasePosLargerThanStringLength);
            
            int skips = 0;
            int pos = 0;
            int curpos = 0;
            
            // Runs until one more letter or digit than the index has been counted; curpos then
            // stands one past that character.
            while (pos <= start_position_from_match)
            {
                if (!Char.IsLetterOrDigit(text, curpos))
                    skips++;
                else
                    pos++;
                curpos++;
                if (curpos > text.Length)
                    throw new ArgumentException(AnnotationEngine.Literals.PhrasePosLargerThanStringLength);
            }

            return curpos - 1;
            
        }

        /// <summary>
        /// Drops the cached word list. FindExact should not be called afterwards, as it reads
        /// WordDetails on both the cached and the reload path.
        /// </summary>
        public void Dispose()
        {
            WordDetails.Clear();
            WordDetails = null;
        }
    }
}
