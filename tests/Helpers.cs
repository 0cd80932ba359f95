/*
 * Shared helpers for the tests: a MySQL connection string, paths into a data folder beside the
 * test binaries, and single-value SQL with positional parameters. They also read back generated
 * Word and PDF output as paragraph or page text. Parallel runs are switched off for the assembly,
 * so tests that share the one database and files on disk run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using MySqlConnector;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using UglyToad.PdfPig;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DOCGEN.Tests
{
    internal static class T
    {
        /// <summary>
        /// The EDOKA_CONNECTION environment variable overrides the built-in local default.
        /// </summary>
        internal static readonly string Connection = Environment.GetEnvironmentVariable("EDOKA_CONNECTION") ?? "Server=localhost;Database=edoka;User ID=edoka;Password=edoka";
        internal static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        internal static string Data(string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", file);

        internal static string B64(string file) => Convert.ToBase64String(File.ReadAllBytes(Data(file)));

        /// <summary>
        /// Runs one statement with @p0, @p1, ...: a query's first value, else the id it inserted.
        /// </summary>
        internal static string Sql(string sql, params object[] values)
        {
            using (MySqlConnection conn = new MySqlConnection(Connection))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                // An insert returns no scalar, so the null falls through to LastInsertedId. A NULL
                // column instead comes back as DBNull, whose text is empty, not an id.
                return cmd.ExecuteScalar()?.ToString() ?? cmd.LastInsertedId.ToString();
            }
        }

        /// <summary>
        /// Returns the new dokument id; every such row uses template number 0.
        /// </summary>
        internal static string StoreDocument(string doktype, string file) => Sql("insert into dokument (vorlagenr, doktype, dokument) values (0, @p0, @p1)", doktype, B64(file));

        internal static WordDocument Open(string file) => new WordDocument(File.OpenRead(Data(file)), FormatType.Automatic);

        internal static XDocument Xml(WordDocument document)
        {
            MemoryStream stream = new MemoryStream();
            // Saving in ActualFormatType keeps a .docx a zip package, which Xml(string) needs to
            // find word/document.xml.
            document.Save(stream, document.ActualFormatType);
            return Xml(Convert.ToBase64String(stream.ToArray()));
        }

        internal static XDocument Xml(string docx)
        {
            using (ZipArchive zip = new ZipArchive(new MemoryStream(Convert.FromBase64String(docx))))
                return XDocument.Load(zip.GetEntry("word/document.xml").Open());
        }

        /// <summary>
        /// All w:t texts of a paragraph are joined, so text split across runs reads as one string,
        /// and a paragraph without text gives "".
        /// </summary>
        internal static List<string> Paragraphs(XDocument document) => document.Descendants(W + "p").Select(p => string.Concat(p.Descendants(W + "t").Select(t => t.Value))).ToList();

        internal static string PdfText(string pdf)
        {
            using (PdfDocument document = PdfDocument.Open(Convert.FromBase64String(pdf)))
                return string.Join("\n", document.GetPages().Select(page => page.Text));
        }
    }
}
