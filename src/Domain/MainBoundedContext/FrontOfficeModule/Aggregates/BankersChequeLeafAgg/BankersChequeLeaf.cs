/*
 * Holds one leaf of a banker's cheque book: its number, status byte, payee, amount, reference, and
 * who wrote and printed it and when.
 */
using System;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeBookAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeLeafAgg
{
    public class BankersChequeLeaf : Entity
    {
        public Guid BankersChequeBookId { get; set; }

        public virtual BankersChequeBook BankersChequeBook { get; set; }

        public int LeafNumber { get; set; }

        public string PaddedLeafNumber
        {
            // Uses the same D6 padding as the book serial: leaf 7 displays as 000007.
            get { return LeafNumber.ToString("D6"); }
        }

        /// <summary>
        /// Status is a raw byte; the factory starts it at BankersChequeLeafStatus.Vacant.
        /// </summary>
        public byte Status { get; set; }

        public string Payee { get; set; }

        public decimal Amount { get; set; }

        public string Reference { get; set; }

        public string WrittenBy { get; set; }

        public DateTime? WrittenDate { get; set; }

        public string PrintedBy { get; set; }

        public DateTime? PrintedDate { get; set; }
    }
}
