using System.ComponentModel;

namespace Application.MainBoundedContext.MorgueModule
{
    /// <summary>
    /// Priority of a message sent about a patient; declared here so that it wins over System.Messaging's enum of the same name.
    /// </summary>
    public enum MessagePriority
    {
        [Description("Normal")]
        Normal = 2
    }
}
