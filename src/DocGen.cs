/*
 * Holds document data and, on request, creates a document record in the database and keeps the ID
 * it returns. Both constructors register the Syncfusion license. Only the string constructor
 * passes a connection string to the database object.
 */
using NLog;
using System;
using Syncfusion.Licensing;


namespace DOCGEN
{
    public class DocGen
    {

        public void Lic()
        {
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
        }

        public edoka_dms.clsConnectionProvider conn_edoka = new edoka_dms.clsConnectionProvider();
        public string DokumentID = "";
        public string connectionstring = "";
        public Model.clsDocData DocData = new Model.clsDocData();
        private EDOKA_Database.EDOKA_DB db = new EDOKA_Database.EDOKA_DB();


        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        public DocGen()
        {
            Lic();
        }
        public DocGen(string Connectionstring)
        {
            connectionstring = Connectionstring;
            db.connectionstring = connectionstring;
            Lic();
        }

        public void GenDoc(Model.clsDocData docdata)
        {
            DocData = docdata;

            // The comparison ignores case, so "true" also matches. Any other value leaves
            // DokumentID as it was.
            if (DocData.UseEDOKA_Values.ToUpper() == "TRUE")
            {
                DokumentID = db.Create_EDOKA_Doc(DocData);
            }
           
        }


    }
}
