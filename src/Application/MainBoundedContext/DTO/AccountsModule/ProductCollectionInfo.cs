/*
 * Bundles the savings, investment and loan product lists into one object. Each list is null until
 * assigned, so check it before enumerating.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class ProductCollectionInfo
    {
        public List<SavingsProductDTO> SavingsProductCollection { get; set; }

        public List<InvestmentProductDTO> InvestmentProductCollection { get; set; }

        public List<LoanProductDTO> LoanProductCollection { get; set; }
    }
}
