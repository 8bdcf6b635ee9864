namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// The charge types that tariffs are computed for, passed where a known charge type is taken.
    /// </summary>
    public static class TariffActivity
    {
        public const int LoanClearanceFees = 1;
    }
}
