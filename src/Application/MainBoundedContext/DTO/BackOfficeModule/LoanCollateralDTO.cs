/*
 * One collateral item on a loan case: a customer document id, its decimal value and remarks.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanCollateralDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanCaseId { get; set; }

        public Guid CustomerDocumentId { get; set; }

        public decimal Value { get; set; }

        public string Remarks { get; set; }
    }
}
