namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The path and query (ending where the document key goes) of one kind of Case360 document link.
    /// </summary>
    public class Case360SettingsElement
    {
        public string Path { get; set; }

        public string Query { get; set; }
    }
}
