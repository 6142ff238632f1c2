namespace RMSCONFIGi18n
{
    /// <summary>
    /// Marks the assembly that holds the text resource sets RMSCONFIGi18n.Common, .Errors, .Sentences,
    /// .AuditTrailNames and .NetVery (English is the neutral language).
    /// </summary>
    public class RMSCONFIGi18nC
    {
    }
}
