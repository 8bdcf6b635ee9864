namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The enVision document server: whether it is used, and its database.
    /// </summary>
    public class EnVisionSettingsCollection
    {
        public int Enabled { get; set; }

        public string ConnectionStringName { get; set; }
    }
}
