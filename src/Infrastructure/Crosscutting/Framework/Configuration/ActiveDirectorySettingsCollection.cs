namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The directory: whether it is used, the connection string (LDAP path) name, and the domain that prefixes user names at logon.
    /// </summary>
    public class ActiveDirectorySettingsCollection
    {
        public int Enabled { get; set; }

        public string ConnectionStringName { get; set; }

        public string Domain { get; set; }
    }
}
