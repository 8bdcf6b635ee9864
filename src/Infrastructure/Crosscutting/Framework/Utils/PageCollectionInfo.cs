/*
 * Carries a page of results plus paging numbers and running totals across a service boundary;
 * DataContract marks the class, and only the properties with DataMember are serialized.
 */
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
        /// <summary>
        /// Holds only the items of the current page, not the whole result.
        /// </summary>
        [DataMember]
        public List<T> PageCollection { get; set; }

        [DataMember]
        public int ItemsCount { get; set; }

        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public int TotalItems { get; set; }

        /// <summary>
        /// The decimal properties from here down carry summed amounts such as apportioned,
        /// shortage, credit, debit and balance figures; any left unset read as 0.
        /// </summary>
        [DataMember]
        public decimal TotalApportioned { get; set; }

        [DataMember]
        public decimal TotalShortage { get; set; }

        [DataMember]
        public string StatusEntries { get; set; }

        [DataMember]
        public decimal BalanceBroughtFoward { get; set; }

        [DataMember]
        public decimal BalanceCarriedForward { get; set; }

        [DataMember]
        public decimal TotalCredits { get; set; }

        [DataMember]
        public decimal TotalDebits { get; set; }

        [DataMember]
        public decimal ReconciledBalance { get; set; }

        [DataMember]
        public decimal UnreconciledBalance { get; set; }

        [DataMember]
        public decimal UnreconciledDiscrepancyBalance { get; set; }
    }
}
