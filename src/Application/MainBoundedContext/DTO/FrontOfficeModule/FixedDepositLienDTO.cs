/*
 * Links a fixed deposit to a loan case by id and holds nothing else.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class FixedDepositLienDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid FixedDepositId { get; set; }

        public Guid LoanCaseId { get; set; }
    }
}
