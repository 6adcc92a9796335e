namespace Valmetix
{
    /// <summary>
    /// Values are explicit; changing them alters any stored or exchanged numbers.
    /// </summary>
    public enum ReportFormat
    {
        //Standardreport für eine Messung
        Standard = 0,

        //Bericht nach Vorlage Lärm I 
        LaermI = 1,

        //Bericht nach Vorlage Lärm II
        LaermII = 2,

    }
}
