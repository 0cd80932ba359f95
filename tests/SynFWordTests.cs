/*
 * Drives SynFWord directly on data/template.docx. It fills bookmarks, bookmark ranges and fields
 * plus a facsimile, replaces content between two bookmarks and text inside one, and scales a
 * bitmap. Results are read back through T.Xml and T.Paragraphs as plain paragraph text.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DOCGEN.Klassen;
using Model;
using Syncfusion.DocIO.DLS;
using Xunit;

namespace DOCGEN.Tests
{
    public class SynFWordTests
    {
        [Fact]
        public void Generate_Word_fills_bookmarks_ranges_fields_and_the_facsimile()
        {
            // A blank 8×4 PNG is written as signature1.png before the facsimile run; the x: drive
            // must exist for this.
            using (Bitmap signature = new Bitmap(8, 4))
                signature.Save("x:\\docdemo\\unterschriften\\signature1.png", ImageFormat.Png);
            clsDocData data = new clsDocData { As_Faksimile = "True" };
            data.DocValues.Add(new clsDocValue { TMBeginn = "Name", Value = "Herr Muster" });
            data.DocValues.Add(new clsDocValue { TMBeginn = "Von", TMEnd = "Bis", Value = "Neuer Text" });
            data.DocValues.Add(new clsDocValue { FieldName = "Text1", Value = "Feldwert" });
            // The template has no bookmark Fehlt, so this value must be skipped without error;
            // "nirgends" appears nowhere in the result.
            data.DocValues.Add(new clsDocValue { TMBeginn = "Fehlt", Value = "nirgends" });
            data.DocValues.Add(new clsDocValue { TMBeginn = "TGEDKVornameNameLinksB99", Value = "Hans Muster" });

            // The copy on x: can't be written where that name is a folder.
            string copy = "x:\\docdemo\\unterschriften\\gaga.docx";
            // Any file of that name is removed first, so that the folder can be created in its
            // place.
            if (File.Exists(copy))
                File.Delete(copy);
            Directory.CreateDirectory(copy);
            var document = T.Xml(new SynFWord().Generate_Word(T.B64("template.docx"), data));
            Directory.Delete(copy);

            // "Feldwert" comes from the field Text1, and "Hans Muster" from the TGEDK bookmark.
            Assert.Equal(new[] { "Anrede: Herr Muster", "VonNeuer Text", "Bis", "Betreff: Konto XXX", "Feldwert", "Example Bank", "", "Hans Muster" }, T.Paragraphs(document));
            Assert.Single(document.Descendants(T.W + "drawing"));
            // The TGEDK bookmark must still exist after its text is set.
            Assert.Contains("w:name=\"TGEDKVornameNameLinksB99\"", document.ToString());
        }

        [Fact]
        public void ReplaceBookmarkContent_replaces_across_paragraphs_and_keeps_both_bookmarks()
        {
            WordDocument document = T.Open("template.docx");
            new SynFWord().ReplaceBookmarkContent(document, "Von", "Bis", "Mitte");
            var xml = T.Xml(document);
            Assert.Equal(new[] { "VonMitte", "Bis" }, T.Paragraphs(xml).Skip(1).Take(2));
            // All five bookmarks of the template stay in document order, including Von and Bis
            // around the replaced range.
            Assert.Equal(new[] { "Name", "Von", "Bis", "Betreff", "TGEDKVornameNameLinksB99" }, xml.Descendants(T.W + "bookmarkStart").Select(b => (string)b.Attribute(T.W + "name")));
        }

        [Fact]
        public void ReplaceBookmarkText_replaces_inside_the_bookmark_only()
        {
            WordDocument document = T.Open("template.docx");
            SynFWord.ReplaceBookmarkText(document, "Betreff", "Konto", "Depot");
            // Only the o inside the Von bookmark changes; the o of "noch" in the next paragraph
            // stays.
            SynFWord.ReplaceBookmarkText(document, "Von", "o", "0");
            // An unknown bookmark name and an empty one change nothing, so "Example Bank" stays.
            SynFWord.ReplaceBookmarkText(document, "Fehlt", "Bank", "Kasse");
            SynFWord.ReplaceBookmarkText(document, "", "Bank", "Kasse");
            Assert.Equal(new[] { "V0nalter Text", "noch alter TextBis", "Betreff: Depot XXX" }, T.Paragraphs(T.Xml(document)).Skip(1).Take(3));
            Assert.Contains("Example Bank", T.Paragraphs(T.Xml(document)));
        }

        [Fact]
        public void resizeImage_gives_the_asked_size()
        {
            using (Bitmap image = new Bitmap(40, 20))
                Assert.Equal(new Size(10, 5), new SynFWord().resizeImage(image, new Size(10, 5)).Size);
        }
    }
}
