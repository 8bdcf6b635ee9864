/*
 * Contract for asking, asynchronously as a bool, a customer's conditional lending status for a
 * loan product.
 */
using System;
using System.Threading.Tasks;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface IConditionalLendingAppService
    {
        Task<bool> FetchCustomerConditionalLendingStatusAsync(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader);
    }
}
