namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// The kinds of tariff entry, as the codes that TariffWrapper.Type carries.
    /// </summary>
    public static class TariffType
    {
        public const int Levy = 1;
    }
}
