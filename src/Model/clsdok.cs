namespace Model
{
    /// <summary>
    /// A stored document: its id, its type and its content as base64.
    /// </summary>
    public class clsdok
    {
        public string dokumentid = "";
        public string doktype = "";
        public string dokument = "";

        public clsdok(string Dokumentid, string Doktype, string Dokument)
        {
            dokumentid = Dokumentid;
            doktype = Doktype;
            dokument = Dokument;
        }
    }
}
