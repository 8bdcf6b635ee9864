namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The insurance platform's address.
    /// </summary>
    public class AspinInsuranceSettingsCollection
    {
        public string Host { get; set; }
    }
}
