namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The partner and the credentials under which the insurance platform is called.
    /// </summary>
    public class AspinInsuranceSettingsElement
    {
        public string PartnerGuid { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string ClientID { get; set; }

        public string ClientSecret { get; set; }
    }
}
