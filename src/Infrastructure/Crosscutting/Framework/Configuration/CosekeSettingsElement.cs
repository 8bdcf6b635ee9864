namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The path and query (ending where the document key goes) of one kind of Coseke document link.
    /// </summary>
    public class CosekeSettingsElement
    {
        public string Path { get; set; }

        public string Query { get; set; }
    }
}
