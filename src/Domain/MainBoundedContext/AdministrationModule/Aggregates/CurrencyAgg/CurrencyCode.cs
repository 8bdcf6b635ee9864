/*
 * Names the supported currencies by alphabetic code, listed in ascending numeric order. The values
 * are not contiguous, so casting an arbitrary integer can produce a value with no named member.
 * CurrencyInfo looks up every code in its own table, so each member here needs an entry there.
 */
namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.CurrencyAgg
{
    /// <summary>
    /// ISO 4217 currencies; each member's value is the currency's ISO number.
    /// </summary>
    public enum CurrencyCode
    {
        AUD = 36,
        BWP = 72,
        BIF = 108,
        CAD = 124,
        CNY = 156,
        DKK = 208,
        ETB = 230,
        INR = 356,
        JPY = 392,
        KES = 404,
        MWK = 454,
        NGN = 566,
        NOK = 578,
        RWF = 646,
        SAR = 682,
        ZAR = 710,
        SSP = 728,
        SEK = 752,
        CHF = 756,
        AED = 784,
        UGX = 800,
        GBP = 826,
        TZS = 834,
        USD = 840,
        GHS = 936,
        MZN = 943,
        XAF = 950,
        XOF = 952,
        ZMW = 967,
        CDF = 976,
        EUR = 978,
    }
}
