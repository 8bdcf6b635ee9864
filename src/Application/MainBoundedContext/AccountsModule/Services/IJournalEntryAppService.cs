using System;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IJournalEntryAppService
    {
        decimal FindValueOfCustomerAccountTransactionsDone(CustomerAccountDTO customerAccountDTO, DateTime startDate, DateTime endDate, int transactionCode, ServiceHeader serviceHeader);
    }
}
