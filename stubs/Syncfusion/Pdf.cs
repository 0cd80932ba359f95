// Stand-in for Syncfusion PDF and its two converters: PdfPig parses and writes the PDF. The
// converters are renderers, so they stand in plainly: a PDF with the document's text, a line per
// paragraph or per row, in DejaVu Sans (Debian's fonts-dejavu-core).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf;
using Syncfusion.XlsIO;
using Syncfusion.XlsIO.Implementation;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;

namespace Syncfusion.Pdf
{
    public class PdfDocument : IDisposable
    {
        const string Font = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
        readonly List<string> lines;

        internal PdfDocument(IEnumerable<string> lines)
        {
            this.lines = lines.ToList();
        }

        public void Save(Stream stream)
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddTrueTypeFont(File.ReadAllBytes(Font));
            PdfPageBuilder page = builder.AddPage(PageSize.A4);
            double y = 800;
            foreach (string line in lines)
            {
                if (y < 40)
                {
                    page = builder.AddPage(PageSize.A4);
                    y = 800;
                }
                page.AddText(Regex.Replace(line, @"\p{C}", " "), 11, new PdfPoint(40, y), font);
                y -= 14;
            }
            byte[] pdf = builder.Build();
            stream.Write(pdf, 0, pdf.Length);
        }

        public void Dispose() { }
    }
}

namespace Syncfusion.Pdf.Parsing
{
    public class PdfLoadedDocument : IDisposable
    {
        // Parses the bytes as a PDF; anything else throws.
        public PdfLoadedDocument(byte[] file)
        {
            using (UglyToad.PdfPig.PdfDocument pdf = UglyToad.PdfPig.PdfDocument.Open(file))
                pdf.GetPage(1);
        }

        // The parser is closed once the bytes are read, so nothing is left to release.
        public void Dispose() { }
    }
}

namespace Syncfusion.DocToPDFConverter
{
    public class DocToPDFConverter : IDisposable
    {
        public PdfDocument ConvertToPDF(WordDocument document) => new PdfDocument(document.ParagraphTexts());

        public void Dispose() { }
    }
}

namespace Syncfusion.ExcelToPdfConverter
{
    public class ExcelToPdfConverter : IDisposable
    {
        readonly WorkbookImpl workbook;

        public ExcelToPdfConverter(IWorkbook workbook)
        {
            this.workbook = (WorkbookImpl)workbook;
        }

        public PdfDocument Convert() => new PdfDocument(workbook.RowTexts());

        public void Dispose() { }
    }
}
