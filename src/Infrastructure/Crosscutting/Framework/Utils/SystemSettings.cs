namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// The settings of the terminal a receipt is printed at.
    /// </summary>
    public class SystemSettings
    {
        public int DefaultBranchCode { get; set; }

        public string DefaultBranchName { get; set; }
    }
}
