/*
 * Holds a banker's cheque book under a bank linkage, with serial number, leaf count, first leaf
 * number, remarks and a lock flag.
 */
using System;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankLinkageAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeBookAgg
{
    public class BankersChequeBook : Entity
    {
        public Guid BankLinkageId { get; set; }

        public virtual BankLinkage BankLinkage { get; set; }

        public int SerialNumber { get; set; }

        public string PaddedSerialNumber
        {
            // D6 pads with leading zeros to at least six digits: 42 gives 000042, 1234567 keeps
            // all seven digits, and -5 gives -000005.
            get { return SerialNumber.ToString("D6"); }
        }

        public int NumberOfLeaves { get; set; }

        public int InitialLeafNumber { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// The private setter leaves Lock and UnLock as the only ways outside code can change this
        /// flag.
        /// </summary>
        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
