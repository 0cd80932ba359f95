using Syncfusion.DocIO.DLS;

namespace DOCGEN.Klassen
{
    public partial class SynFWord
    {
        /// <summary>
        /// Replaces the text in the text ranges of a paragraph; other body items are left as they are.
        /// </summary>
        private static void IterateTextBody(TextBodyItem item, string textToFind, string textToReplace)
        {
            WParagraph paragraph = item as WParagraph;
            if (paragraph == null)
                return;
            foreach (ParagraphItem paragraphItem in paragraph.Items)
            {
                WTextRange textRange = paragraphItem as WTextRange;
                if (textRange != null)
                    textRange.Text = textRange.Text.Replace(textToFind, textToReplace);
            }
        }
    }
}
