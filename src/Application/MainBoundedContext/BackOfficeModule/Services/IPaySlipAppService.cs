/*
 * Declares a query that returns a customer's pay slips as DTOs, taking the customer id together
 * with a loan product id.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface IPaySlipAppService
    {
        List<PaySlipDTO> FindLoanAppraisalPaySlipsByCustomerId(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader);
    }
}
