// The host's part around DOCGEN: stores the template given on the command line, creates a
// document with values, generates it and writes it and its PDF to the working folder.
using System;
using System.IO;
using DOCGEN;
using DOCGEN.Generator;
using Model;
using MySqlConnector;

class Program
{
    static void Main(string[] args)
    {
        // Only args[0], the template file, is required; a second argument replaces the built-in
        // local connection string.
        string connectionstring = args.Length > 1 ? args[1] : "Server=localhost;Database=edoka;User ID=edoka;Password=edoka";
        // The template's file name and its bytes as base64 fill @p0 and @p1; Sql returns the new
        // row's LastInsertedId, so vorlage holds the template's nr as text, which VorlageNr then
        // names.
        string vorlage = Sql(connectionstring, "insert into vorlage (bezeichnung, applikationstyp, vorlage) values (@p0, 'DOCX', @p1)", Path.GetFileName(args[0]), Convert.ToBase64String(File.ReadAllBytes(args[0])));

        DocGen docGen = new DocGen(connectionstring);
        clsDocData docdata = new clsDocData { UseEDOKA_Values = "true", VorlageNr = vorlage, PartnerNr = "1234" };
        docdata.DocValues.Add(new clsDocValue { TMBeginn = "Name", Value = "Herr Muster" });
        docdata.DocValues.Add(new clsDocValue { TMBeginn = "Von", TMEnd = "Bis", Value = "Ihr Konto ist eröffnet." });
        docGen.GenDoc(docdata);

        string name = "dokument" + docGen.DokumentID;
        string docx = new DocGenerator_from_EDOKA(connectionstring).Generate_Doc_EDOKA(docGen.DokumentID);
        File.WriteAllBytes(name + ".docx", Convert.FromBase64String(docx));
        // The generated base64 goes back into the document's row, in the dokument column that
        // EDOKA_DB.GetDocumentAsBase64 reads, ahead of the PDF and type lookups below.
        Sql(connectionstring, "update dokument set dokument = @p0 where dokumentid = @p1", docx, docGen.DokumentID);

        clsGetDoc getDoc = new clsGetDoc(connectionstring);
        File.WriteAllBytes(name + ".pdf", Convert.FromBase64String(getDoc.GetDocAsPDF(docGen.DokumentID)));
        Console.WriteLine("Dokument " + docGen.DokumentID + " (" + getDoc.GetDoc(docGen.DokumentID).doktype + "): "
            + name + ".docx " + getDoc.test_filetype(name + ".docx") + ", " + name + ".pdf " + getDoc.test_filetype(name + ".pdf"));
    }

    /// <summary>
    /// Opens a new connection for each statement and returns its LastInsertedId as text; Main uses
    /// that result only after the insert into vorlage.
    /// </summary>
    static string Sql(string connectionstring, string sql, params object[] values)
    {
        using (MySqlConnection conn = new MySqlConnection(connectionstring))
        {
            conn.Open();
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            // Names follow position: values[0] binds @p0 and values[1] binds @p1, so the SQL must
            // use these names.
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            cmd.ExecuteNonQuery();
            return cmd.LastInsertedId.ToString();
        }
    }
}
