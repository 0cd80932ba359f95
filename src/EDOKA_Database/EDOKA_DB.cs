using System.Data;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace EDOKA_Database
{
    /// <summary>
    /// The EDOKA document database (schema in edoka.sql), on MariaDB through MySqlConnector.
    /// </summary>
    public class EDOKA_DB
    {
        public string connectionstring = "";
        public DataSet dsdaten = new DataSet();

        public EDOKA_DB()
        {
        }

        public EDOKA_DB(string Connectionstring)
        {
            connectionstring = Connectionstring;
        }

        /// <summary>
        /// Adds the rows of a table, a stored procedure or an SQL text to dsdaten; "exec name args"
        /// runs as MariaDB's "call name(args)".
        /// </summary>
        public void Get_Tabledata(string Tablename, bool StoredProc, bool is_SQL)
        {
            string sql = is_SQL ? Tablename : StoredProc ? "exec " + Tablename : "select * from " + Tablename;
            dsdaten.Tables.Add(Query(Regex.Replace(sql, @"^\s*exec\s+(\w+)\s*(.*)$", "call $1($2)", RegexOptions.IgnoreCase | RegexOptions.Singleline)));
        }

        /// <summary>
        /// The template of a document: column 0 its base64 content, then its "nr".
        /// </summary>
        public DataTable Get_Vorlage_By_DokumentID(string dokumentid)
        {
            return Query("select v.vorlage, v.nr from vorlage v join dokument d on d.vorlagenr = v.nr where d.dokumentid = @id", new MySqlParameter("@id", dokumentid));
        }

        public string Get_ApplicationType_from_Vorlage(int nr)
        {
            DataTable dt = Query("select applikationstyp from vorlage where nr = @nr", new MySqlParameter("@nr", nr));
            return dt.Rows.Count == 0 ? "" : dt.Rows[0][0].ToString();
        }

        /// <summary>
        /// The stored document; an unknown id gives a clsdok with empty fields.
        /// </summary>
        public Model.clsdok GetDocumentAsBase64(string dokumentid)
        {
            DataTable dt = Query("select doktype, dokument from dokument where dokumentid = @id", new MySqlParameter("@id", dokumentid));
            if (dt.Rows.Count == 0)
                return new Model.clsdok("", "", "");
            return new Model.clsdok(dokumentid, dt.Rows[0]["doktype"].ToString(), dt.Rows[0]["dokument"].ToString());
        }

        /// <summary>
        /// Stores a document for the template that docdata names, with one value row per DocValue;
        /// returns its id.
        /// </summary>
        public string Create_EDOKA_Doc(Model.clsDocData docdata)
        {
            using (MySqlConnection conn = new MySqlConnection(connectionstring))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand("insert into dokument (vorlagenr, partnernr) values (@vorlage, @partner)", conn);
                cmd.Parameters.AddWithValue("@vorlage", docdata.VorlageNr);
                cmd.Parameters.AddWithValue("@partner", docdata.PartnerNr);
                cmd.ExecuteNonQuery();
                string id = cmd.LastInsertedId.ToString();
                foreach (Model.clsDocValue dv in docdata.DocValues)
                {
                    cmd = new MySqlCommand("insert into dokumentwert (dokumentid, beginntextmarke, endetextmarke, feldname, xvalue) values (@id, @beginn, @ende, @feld, @wert)", conn);
                    cmd.Parameters.AddWithValue("@id", id);
                    cmd.Parameters.AddWithValue("@beginn", dv.TMBeginn);
                    cmd.Parameters.AddWithValue("@ende", dv.TMEnd);
                    cmd.Parameters.AddWithValue("@feld", dv.FieldName);
                    cmd.Parameters.AddWithValue("@wert", dv.Value);
                    cmd.ExecuteNonQuery();
                }
                return id;
            }
        }

        DataTable Query(string sql, params MySqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            using (MySqlConnection conn = new MySqlConnection(connectionstring))
            {
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddRange(parameters);
                new MySqlDataAdapter(cmd).Fill(dt);
            }
            return dt;
        }
    }
}
