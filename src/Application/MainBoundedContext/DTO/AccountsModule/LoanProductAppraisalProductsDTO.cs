/*
 * Bundles six product lists: loan products, investment products, guarantor investment products,
 * and eligible income deduction loan, investment and savings products; it does not derive from
 * BindingModelBase.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class LoanProductAppraisalProductsDTO
    {
        /// <summary>
        /// Each list is null until assigned, so readers should check before enumerating.
        /// </summary>
        public List<LoanProductDTO> LoanProductCollection { get; set; }

        public List<LoanProductDTO> EligibleIncomeDeductionLoanProductCollection { get; set; }

        public List<InvestmentProductDTO> EligibleIncomeDeductionInvestmentProductCollection { get; set; }

        public List<SavingsProductDTO> EligibleIncomeDeductionSavingsProductCollection { get; set; }

        public List<InvestmentProductDTO> InvestmentProductCollection { get; set; }

        public List<InvestmentProductDTO> GuarantorInvestmentProductCollection { get; set; }
    }
}
