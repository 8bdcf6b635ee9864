namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The enVision web service account, whether preview links open the original document, whether messages are logged, and the call timeout in seconds.
    /// </summary>
    public class EnVisionSettingsElement
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public int DownloadOriginalDoc { get; set; }

        public int LogEnabled { get; set; }

        public int TimeToBeReceived { get; set; }
    }
}
