/*
 * Declares loan product lookups by Guid or by int code, and reads of the records attached to a
 * product: deductibles, cycles, and auxiliary conditions and factors. It also declares the
 * grouping of a product's appraisal products and an in-place fill of each deductible's target
 * product details. LoanProductAppService implements it.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface ILoanProductAppService
    {
        LoanProductDTO FindLoanProduct(Guid loanProductId, ServiceHeader serviceHeader);

        LoanProductDTO FindLoanProduct(int loanProductCode, ServiceHeader serviceHeader);

        List<LoanProductDeductibleDTO> FindLoanProductDeductibles(Guid loanProductId, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns nothing because it writes into the DTOs it is given. Callers keep using the same
        /// list after the call.
        /// </summary>
        void FetchLoanProductDeductiblesProductDescription(List<LoanProductDeductibleDTO> loanProductDeductibleDTOs, ServiceHeader serviceHeader);

        LoanProductAppraisalProductsDTO FindAppraisalProducts(Guid loanProductId, ServiceHeader serviceHeader);

        List<LoanCycleDTO> FindLoanCycles(Guid loanProductId, ServiceHeader serviceHeader);

        List<LoanProductAuxiliaryConditionDTO> FindLoanProductAuxiliaryConditions(Guid loanProductId, ServiceHeader serviceHeader);

        List<LoanProductAuxiliaryAppraisalFactorDTO> FindLoanProductAuxiliaryAppraisalFactors(Guid loanProductId, ServiceHeader serviceHeader);

        List<LoanProductAuxiliaryGuarantorFactorDTO> FindLoanProductAuxiliaryGuarantorFactors(Guid loanProductId, ServiceHeader serviceHeader);

        List<LoanProductAuxiliaryDisbursementFactorDTO> FindLoanProductAuxiliaryDisbursementFactors(Guid loanProductId, ServiceHeader serviceHeader);
    }
}
