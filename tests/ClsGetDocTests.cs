/*
 * Checks clsGetDoc against the database in T.Connection. It covers telling document types apart,
 * once from a file path and once from Base64 content. It also loads a stored document by the id
 * that T.StoreDocument returns, either as stored or converted to PDF.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace DOCGEN.Tests
{
    public class ClsGetDocTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own clsGetDoc.
        /// </summary>
        readonly clsGetDoc getDoc = new clsGetDoc(T.Connection);

        [Fact]
        public void test_filetype_tells_Word_Excel_PDF_and_other_files_apart()
        {
            // test_filetype takes a path, so the non-document case needs a real file; it is
            // written to the working directory.
            File.WriteAllText("plain.txt", "kein Dokument");
            Assert.Equal("Word", getDoc.test_filetype(T.Data("template.docx")));
            Assert.Equal("Excel", getDoc.test_filetype(T.Data("sheet.xlsx")));
            Assert.Equal("PDF", getDoc.test_filetype(T.Data("sample.pdf")));
            Assert.Equal("", getDoc.test_filetype("plain.txt"));
        }

        [Fact]
        public void Get_FileType_gives_the_letter_codes()
        {
            Assert.Equal("W", getDoc.Get_FileType(T.B64("template.docx")));
            Assert.Equal("X", getDoc.Get_FileType(T.B64("sheet.xlsx")));
            Assert.Equal("P", getDoc.Get_FileType(T.B64("sample.pdf")));
            Assert.Equal("", getDoc.Get_FileType(Convert.ToBase64String(Encoding.UTF8.GetBytes("kein Dokument"))));
        }

        [Fact]
        public void GetDoc_keeps_the_stored_type_and_probes_a_missing_one()
        {
            Assert.Equal("DOCX", getDoc.GetDoc(T.StoreDocument("DOCX", "template.docx")).doktype);
            // With an empty stored doktype, GetDoc probes the content: the spreadsheet comes back
            // as "X", and its Base64 is unchanged.
            Model.clsdok probed = getDoc.GetDoc(T.StoreDocument("", "sheet.xlsx"));
            Assert.Equal("X", probed.doktype);
            Assert.Equal(T.B64("sheet.xlsx"), probed.dokument);
        }

        [Fact]
        public void GetDocAsPDF_converts_Word_and_Excel_and_passes_PDF_through()
        {
            Assert.Contains("Betreff: Konto XXX", T.PdfText(getDoc.GetDocAsPDF(T.StoreDocument("", "template.docx"))));
            Assert.Contains("Zürich 1250.5", T.PdfText(getDoc.GetDocAsPDF(T.StoreDocument("X", "sheet.xlsx"))));
            Assert.Equal(T.B64("sample.pdf"), getDoc.GetDocAsPDF(T.StoreDocument("PDF", "sample.pdf")));
            // A document id that these tests never stored yields an empty string, and no exception
            // is thrown.
            Assert.Equal("", getDoc.GetDocAsPDF("999999999"));
        }
    }
}
