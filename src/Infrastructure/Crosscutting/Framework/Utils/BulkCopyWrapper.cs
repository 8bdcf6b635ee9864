namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// The outcome of a bulk save, handed to the caller's callback.
    /// </summary>
    public class BulkCopyWrapper
    {
        public int RowCount { get; set; }

        public bool ExceptionRaised { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
