namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// How the directory is searched: with the current domain and process identity, or with this account.
    /// </summary>
    public class ActiveDirectorySettingsElement
    {
        public int UseCurrentDomainContext { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
