using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// The values a document is filled with, and the template it is made from.
    /// </summary>
    public class clsDocData
    {
        public string UseEDOKA_Values = "";
        public string PartnerNr = "";
        public string As_Faksimile = "";
        public string VorlageNr = "";
        public List<clsDocValue> DocValues = new List<clsDocValue>();
    }
}
