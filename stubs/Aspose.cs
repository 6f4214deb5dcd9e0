// Stand-in for Aspose.Words (Document, Range.Replace, Save) and Aspose.Words.Replacing
// (FindReplaceOptions), done with DocumentFormat.OpenXml on the .docx.
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Replacing
{
    /// <summary>
    /// Has no members here, while in Aspose.Words it carries settings such as MatchCase and
    /// FindWholeWordsOnly; Range.Replace below ignores the options it is given.
    /// </summary>
    public class FindReplaceOptions { }
}

namespace Aspose.Words
{
    public class Document
    {
        readonly WordprocessingDocument word;
        public Range Range { get; }

        public Document(string path)
        {
            var stream = new MemoryStream();
            stream.Write(File.ReadAllBytes(path));
            word = WordprocessingDocument.Open(stream, true);
            Range = new Range(word.MainDocumentPart.Document.Body);
        }

        public void Save(string path)
        {
            word.MainDocumentPart.Document.Save();
            using var copy = new MemoryStream();
            word.Clone(copy).Dispose();
            File.WriteAllBytes(path, copy.ToArray());
        }
    }

    public class Range
    {
        readonly W.Body body;
        internal Range(W.Body body) { this.body = body; }

        /// <summary>Replaces every occurrence in each paragraph's text, also across runs; returns the count.</summary>
        public int Replace(string find, string replace, Replacing.FindReplaceOptions options)
        {
            int count = 0;
            foreach (var p in body.Descendants<W.Paragraph>())
            {
                var texts = p.Descendants<W.Text>().ToList();
                string text = string.Concat(texts.Select(t => t.Text));
                int n = (text.Length - text.Replace(find, "").Length) / find.Length;
                if (n == 0) continue;
                count += n;
                texts[0].Text = text.Replace(find, replace);
                texts[0].Space = SpaceProcessingModeValues.Preserve;
                foreach (var t in texts.Skip(1)) t.Text = "";
            }
            return count;
        }
    }
}
