/*
 * Declares three GenerateReceiptText overloads, one for each DTO type: a currency-wise
 * cancellation, a bank-to-bank request header and a mobile-to-bank request header. Each one also
 * takes the system settings and the company, and hands back the text through an out StringBuilder
 * instead of a return value.
 */
using System.Text;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.LogEntryModule;
using Domain.MainBoundedContext.AggregatesModel.CompanyAggregate;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.Services
{
    /// <summary>
    /// Lays out the text of the receipts printed at the tills, 40 characters wide.
    /// </summary>
    public interface IReceiptGeneratorAppService
    {
        void GenerateReceiptText(CurrencyWiseCancellationDTO cancellation, SystemSettings systemSettings, Company company, out StringBuilder messageOutput);

        void GenerateReceiptText(BankToBankRequestHeaderDTO bankToBankRequest, SystemSettings systemSettings, Company company, out StringBuilder messageOutput);

        void GenerateReceiptText(MobileToBankRequestHeaderDTO mobileToBankRequest, SystemSettings systemSettings, Company company, out StringBuilder messageOutput);
    }
}
