/*
 * Pairs a disbursement mode id with a whole CommissionDTO object, which stays null until assigned.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanDisbursementModeCommissionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanDisbursementModeId { get; set; }

        public CommissionDTO Commission { get; set; }
    }
}
