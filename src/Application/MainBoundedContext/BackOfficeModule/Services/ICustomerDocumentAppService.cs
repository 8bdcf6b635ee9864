/*
 * Declares one operation that sets a customer document's collateral status, given as a byte, and
 * reports success as a bool.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ICustomerDocumentAppService
    {
        bool UpdateCollateralStatus(Guid customerDocumentId, byte collateralStatus, ServiceHeader serviceHeader);
    }
}
