namespace edoka_dms
{
    /// <summary>
    /// The EDOKA connection provider that DocGen holds; DocGen reaches the database through
    /// EDOKA_Database.EDOKA_DB.
    /// </summary>
    public class clsConnectionProvider
    {
    }
}
