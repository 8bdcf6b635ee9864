namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The Case360 document server: whether it is used, where it answers, its database, and the shared hot folder (with the
    /// account that writes to it and the file name format, {0} the narration and {1} the media type) that scans are dropped in.
    /// </summary>
    public class Case360SettingsCollection
    {
        public int Enabled { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public string Scheme { get; set; }

        public string ConnectionStringName { get; set; }

        public string HotFolder { get; set; }

        public string HotFolderFileNameConvention { get; set; }

        public string DomainUsername { get; set; }

        public string DomainPassword { get; set; }
    }
}
