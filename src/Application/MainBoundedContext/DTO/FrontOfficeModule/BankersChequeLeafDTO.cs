/*
 * Carries one cheque leaf with its book's padded serial and its bank linkage account id in
 * flattened form. Both padded numbers are stored strings here, not computed, and Status and
 * ManagementAction are plain ints whose values this class does not define.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class BankersChequeLeafDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BankersChequeBookId { get; set; }

        public string PaddedBankersChequeBookSerialNumber { get; set; }

        public Guid BankersChequeBookBankLinkageChartOfAccountId { get; set; }

        public int LeafNumber { get; set; }

        public string PaddedLeafNumber { get; set; }

        public int Status { get; set; }

        public int ManagementAction { get; set; }

        public string Payee { get; set; }

        public decimal Amount { get; set; }

        public string Reference { get; set; }

        public string WrittenBy { get; set; }

        public string PrintedBy { get; set; }
    }
}
