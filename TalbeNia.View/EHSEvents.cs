namespace TalbeNia.View
{
    /// <summary>
    /// The families of hydro units that a settings spreadsheet can be uploaded to.
    /// </summary>
    public enum EHSEvents
    {
        ImportLt,
        ImportHt,
        ImportTdm,
        ImportTdmPlus
    }
}
