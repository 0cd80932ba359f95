/*
 * Turns a stored document ID into output content encoded as base64. Generate_Doc_EDOKA looks up
 * the template row and its application type, then picks a branch. Word types get their field
 * values from generate_docdata and are filled by SynFWord. PDF-like types return the stored
 * content unchanged. Excel and unknown types return an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EDOKA_Database;
using Helper;
using DOCGEN.Klassen;
using NLog;

namespace DOCGEN.Generator
{
    public class DocGenerator_from_EDOKA
    {
        public string connectionstring;
        public string DokumentID;
        public string tempdir;
        public DocGenerator_from_EDOKA(string connectionstring)
        {
            this.connectionstring = connectionstring;
        }
        public DocGenerator_from_EDOKA(string connectionstring, string tempdir)
        {
            this.connectionstring = connectionstring;
            this.tempdir = tempdir;
        }

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public string Generate_Doc_EDOKA(string dokumentid)
        {
            EDOKA_DB db = new EDOKA_DB(connectionstring);
            // Row 0 is used below without a check, so an ID with no template row throws. Column 0
            // is passed on as the base64 content and column "nr" as the template number.
            DataTable dt = db.Get_Vorlage_By_DokumentID(dokumentid);
            // Removes the table from the data set only. dt still references it, so its rows stay
            // readable below.
            db.dsdaten.Tables.Clear();

            string FileType = db.Get_ApplicationType_from_Vorlage(Convert.ToInt32(dt.Rows[0]["nr"].ToString()));


            switch (FileType.ToUpper())
            {
                case "DOCX":
                case "DOCM":
                case "WORD":
                case "DOC":
                case "DOT":
                    SynFWord WordGen = new SynFWord();
                    Model.clsDocData docdata = new Model.clsDocData();
                    docdata.PartnerNr = "1234";
                    // Overwrites DocValues and sets As_Faksimile, which makes Generate_Word insert
                    // the signature block.
                    this.generate_docdata(dokumentid, ref docdata);
                    return WordGen.Generate_Word(dt.Rows[0][0].ToString(), docdata);

                case "XLSX":
                case "XLSM":
                case "XLST":
                case "XLT":
                case "XLS":


                    // Excel
                    return "";

                case "PDF":
                case "ACROBAT":
                case "FORMULAR":
                case "DOKUMENT":
                    // Unverändert
                    return dt.Rows[0][0].ToString();

                default:
                    Logger.Info("DocGenerator_from_EDOKA: FileType unknown" + FileType);
                    return "";

            }


        }


        public void generate_docdata(string dokumentid, ref Model.clsDocData docdata)
        {
            List<Model.clsDocValue> dl = new List<Model.clsDocValue>();
            EDOKA_DB db = new EDOKA_DB(this.connectionstring);
            // Single quotes are doubled before being embedded in the exec text, so an ID of
            // O'Brien is sent as 'O''Brien'. A null ID becomes ''.
            db.Get_Tabledata("exec sp_dokumentwerte '" + (dokumentid ?? "").Replace("'", "''") + "',0", false, true);

            foreach (DataRow row in db.dsdaten.Tables[0].Rows)
            {
                Model.clsDocValue dv = new Model.clsDocValue();
                dv.TMBeginn = row["beginntextmarke"].ToString();
                dv.TMEnd = row["endetextmarke"].ToString();
                dv.FieldName = row["feldname"].ToString();
                dv.Value = row["xvalue"].ToString();
                dl.Add(dv);
            }



            // Added after all database values, so Generate_Word sets form field Text1 to this
            // fixed text last, after any earlier value for the same field.
            Model.clsDocValue dv1 = new Model.clsDocValue();
            dv1.TMBeginn = "";
            dv1.TMEnd = "";
            dv1.FieldName = "Text1";
            dv1.Value = "Das ist der Text, welcher automatisch in die Briefvorlage kopiert wird. \r\nMit einem Zeilenumbruch";
            dl.Add(dv1);

            docdata.As_Faksimile = "True";
            docdata.DocValues = dl;

        }
    }
}
