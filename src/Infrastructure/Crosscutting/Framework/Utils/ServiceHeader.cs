using System.Runtime.Serialization;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// Who makes a call, and for which application domain: carried with every service call.
    /// </summary>
    [DataContract]
    public class ServiceHeader
    {
        [DataMember]
        public string ApplicationUserName { get; set; }

        [DataMember]
        public string ApplicationDomainName { get; set; }
    }
}
