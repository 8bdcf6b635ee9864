/*
 * Holds a credit-score result beside loan product and mobile loan fields as flat properties, with
 * no logic. The prefixed names fit the flattening convention ProjectedAs relies on. Unlike most
 * types in this namespace tree, it does not derive from BindingModelBase.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO
{
    public class CreditScoreWrapper
    {
        public decimal AmountQualified { get; set; }

        public decimal AverageNetSalary { get; set; }

        public int MinimumGuarantors { get; set; }

        public string Remarks { get; set; }

        public decimal ReturnBookBalanceValue { get; set; }

        public int LoanProductCategory { get; set; }

        public string LoanProductDescription { get; set; }

        public Guid LoanProductId { get; set; }

        public int LoanProductSection { get; set; }

        public decimal MobileLoanAnnualPercentageRate { get; set; }

        public int MobileLoanCode { get; set; }

        public string MobileLoanDescription { get; set; }

        public Guid MobileLoanId { get; set; }

        public bool MobileLoanIsLocked { get; set; }

        public int MobileLoanTermInMonths { get; set; }
    }
}
