/*
 * Records a cheque drawn from a bankers cheque leaf for a branch: the debit ledger account and
 * optional debit customer account, funding kind, amount, payee, reference and charge flag, plus
 * print state (flag, number, user and a nullable date).
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.InHouseChequeAgg
{
    public class InHouseCheque : Entity
    {
        public Guid BranchId { get; set; }

        public Guid BankersChequeLeafId { get; set; }

        public Guid DebitChartOfAccountId { get; set; }

        public Guid? DebitCustomerAccountId { get; set; }

        public int Funding { get; set; }

        public decimal Amount { get; set; }

        public string Payee { get; set; }

        public string Reference { get; set; }

        public bool Chargeable { get; set; }

        public bool IsPrinted { get; set; }

        public string PrintedNumber { get; set; }

        public string PrintedBy { get; set; }

        public DateTime? PrintedDate { get; set; }
    }
}
