namespace Model
{
    /// <summary>
    /// One value: a single bookmark (TMBeginn), the range between two bookmarks (TMBeginn, TMEnd)
    /// or a form field (FieldName).
    /// </summary>
    public class clsDocValue
    {
        public string TMBeginn = "";
        public string TMEnd = "";
        public string FieldName = "";
        public string Value = "";
    }
}
