/*
 * Runs DocGen.GenDoc on a template row inserted for the test. It then checks which values GenDoc
 * records in dokumentwert and what DocGenerator_from_EDOKA builds from the stored document id.
 * Word templates get filled, PDF passes through, and an unknown type gives an empty string.
 */
using System.Linq;
using DOCGEN.Generator;
using Model;
using Xunit;

namespace DOCGEN.Tests
{
    public class EdokaTests
    {
        static clsDocData Data(string use, string vorlage, params clsDocValue[] values) => new clsDocData { UseEDOKA_Values = use, VorlageNr = vorlage, DocValues = values.ToList() };

        /// <summary>
        /// Returns the new template's number, which T.Sql takes from the inserted id because an
        /// insert yields no scalar.
        /// </summary>
        static string Vorlage(string type, string content) => T.Sql("insert into vorlage (applikationstyp, vorlage) values (@p0, @p1)", type, content);

        /// <summary>
        /// GenDoc must run first, since Generate_Doc_EDOKA reads the document by the DokumentID
        /// that GenDoc sets.
        /// </summary>
        static string Generate(string type, string content, params clsDocValue[] values)
        {
            DocGen docGen = new DocGen(T.Connection);
            docGen.GenDoc(Data("true", Vorlage(type, content), values));
            return new DocGenerator_from_EDOKA(T.Connection).Generate_Doc_EDOKA(docGen.DokumentID);
        }

        [Fact]
        public void GenDoc_stores_a_document_with_its_values_only_when_asked()
        {
            string vorlage = Vorlage("DOCX", T.B64("template.docx"));
            DocGen docGen = new DocGen(T.Connection);
            // "TRUE" in upper case must switch storing on, just as the lower-case "true" in
            // Generate does.
            docGen.GenDoc(Data("TRUE", vorlage, new clsDocValue { TMBeginn = "Name", Value = "Frau Muster" }, new clsDocValue { FieldName = "Text1", Value = "Feldwert" }));
            string id = docGen.DokumentID;
            // Rows come back in nr order: the bookmark Name first, then the field Text1, each
            // followed by a bar and its value.
            Assert.Equal("Name|Frau Muster,Text1|Feldwert", T.Sql("select group_concat(concat(beginntextmarke, feldname, '|', xvalue) order by nr) from dokumentwert where dokumentid = @p0", id));

            // With "false" nothing new is stored: DokumentID keeps the earlier id, and the
            // template still has only one dokument row.
            docGen.GenDoc(Data("false", vorlage));
            Assert.Equal(id, docGen.DokumentID);
            Assert.Equal("1", T.Sql("select count(*) from dokument where vorlagenr = @p0", vorlage));
        }

        [Fact]
        public void Generate_Doc_EDOKA_fills_a_Word_template_and_passes_others_through()
        {
            string docx = Generate("Word", T.B64("template.docx"), new clsDocValue { TMBeginn = "Name", Value = "Frau Muster" }, new clsDocValue { TMBeginn = "Von", TMEnd = "Bis", Value = "Mitte" });
            Assert.Equal(new[] { "Anrede: Frau Muster", "VonMitte", "Bis", "Betreff: Konto XXX" }, T.Paragraphs(T.Xml(docx)).Take(4));
            Assert.Contains("Das ist der Text, welcher automatisch in die Briefvorlage kopiert wird.", T.Paragraphs(T.Xml(docx))[4]);

            Assert.Equal(T.B64("sample.pdf"), Generate("PDF", T.B64("sample.pdf")));
            // The content is a PDF, yet the type ODT alone makes the result empty.
            Assert.Equal("", Generate("ODT", T.B64("sample.pdf")));
        }
    }
}
