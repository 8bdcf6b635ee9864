using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// One page of a query's results, with the count of all the items that the query matches.
    /// </summary>
    [DataContract]
    public class PageCollectionInfo<T>
    {
        [DataMember]
        public List<T> PageCollection { get; set; }

        [DataMember]
        public int ItemsCount { get; set; }
    }
}
