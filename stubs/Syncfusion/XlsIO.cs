// Stand-in for Syncfusion XlsIO: workbooks as Office Open XML packages (.xlsx, .xlsm, .xltx);
// binary .xls does not open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Syncfusion.XlsIO.Implementation;

namespace Syncfusion.XlsIO
{
    public interface IApplication
    {
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Open(Stream stream);
    }

    public interface IWorkbook
    {
    }

    public class ExcelEngine : IDisposable
    {
        public IApplication Excel { get; } = new ApplicationImpl();

        /// <summary>
        /// Dispose does nothing in this stub, whereas Syncfusion's ExcelEngine releases the engine
        /// and the workbooks opened through it.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Syncfusion.XlsIO.Implementation
{
    public class ApplicationImpl : IApplication, IWorkbooks
    {
        public IWorkbooks Workbooks => this;

        public IWorkbook Open(Stream stream) => new WorkbookImpl(stream);
    }

    public class WorkbookImpl : IWorkbook
    {
        static readonly XNamespace S = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        readonly Package package;

        internal WorkbookImpl(Stream stream)
        {
            package = new Package(stream, "sheet");
        }

        // The texts of each row's cells, sheet after sheet.
        internal IEnumerable<string> RowTexts()
        {
            List<string> shared = package.Parts.ContainsKey("xl/sharedStrings.xml")
                ? package.Xml("xl/sharedStrings.xml").Root.Elements(S + "si").Select(si => string.Concat(si.Descendants(S + "t").Select(t => t.Value))).ToList()
                : new List<string>();
            return package.Parts.Keys.Where(k => k.StartsWith("xl/worksheets/sheet")).OrderBy(k => k)
                .SelectMany(k => package.Xml(k).Descendants(S + "row"))
                .Select(row => string.Join(" ", row.Elements(S + "c").Select(c => (string)c.Attribute("t") == "s" ? shared[(int)c.Element(S + "v")] : (string)c.Element(S + "v") ?? c.Value)));
        }
    }
}
