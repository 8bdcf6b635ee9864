/*
 * Declares lookups of an investment product by Guid, by Guid through a cache, or by int code, plus
 * a lookup of the product's exemptions. InvestmentProductAppService implements it, and
 * LoanProductAppService uses the plain and cached lookups.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IInvestmentProductAppService
    {
        InvestmentProductDTO FindInvestmentProduct(Guid investmentProductId, ServiceHeader serviceHeader);

        InvestmentProductDTO FindCachedInvestmentProduct(Guid investmentProductId, ServiceHeader serviceHeader);

        InvestmentProductDTO FindInvestmentProduct(int investmentProductCode, ServiceHeader serviceHeader);

        List<InvestmentProductExemptionDTO> FindInvestmentProductExemptions(Guid investmentProductId, ServiceHeader serviceHeader);
    }
}
