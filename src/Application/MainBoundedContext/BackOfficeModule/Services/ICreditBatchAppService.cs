/*
 * Contract for reading, by customer and loan product ids, the credit batch entries used in loan
 * appraisal as a list of DTOs.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ICreditBatchAppService
    {
        List<CreditBatchEntryDTO> FindLoanAppraisalCreditBatchEntriesByCustomerId(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader);
    }
}
