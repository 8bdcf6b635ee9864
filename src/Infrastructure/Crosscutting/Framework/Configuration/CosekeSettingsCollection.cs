namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The Coseke document server: whether it is used and where it answers.
    /// </summary>
    public class CosekeSettingsCollection
    {
        public int Enabled { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public string Scheme { get; set; }
    }
}
