/*
 * Carries a cheque book's serial, leaf count and first leaf number. PaddedSerialNumber is a stored
 * string, not computed from SerialNumber, so the two can disagree if set separately.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class BankersChequeBookDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BankLinkageId { get; set; }

        public int SerialNumber { get; set; }

        public string PaddedSerialNumber { get; set; }

        public int NumberOfLeaves { get; set; }

        public int InitialLeafNumber { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; set; }
    }
}
