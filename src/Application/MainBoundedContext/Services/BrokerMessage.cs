using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.Services
{
    /// <summary>
    /// One request to the background processors, as the broker puts it on the queue.
    /// </summary>
    public class BrokerMessage
    {
        public string Operation { get; set; }

        public DMLCommand Command { get; set; }

        public int? Category { get; set; }

        public ServiceHeader ServiceHeader { get; set; }

        public object[] Data { get; set; }
    }
}
