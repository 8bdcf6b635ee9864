/*
 * Declares the tariff-computing operations of ICommissionAppService, each returning a List of
 * TariffWrapper for a given totalValue. Several sources come in two overload shapes: one takes a
 * CustomerAccountDTO for the debit side, and the other takes an explicit chart-of-account Guid,
 * code and name instead. Every method ends with an optional useCache flag that defaults to false.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    /// <summary>
    /// Computes the charges (tariffs) that the commissions linked to a product, a mode or a type levy
    /// on an amount, with the GL accounts each charge moves between.
    /// </summary>
    public partial interface ICommissionAppService
    {
        List<TariffWrapper> ComputeTariffsByCommissions(List<CommissionDTO> commissionDTOs, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false);

        List<TariffWrapper> ComputeTariffsByCommissions(List<CommissionDTO> commissionDTOs, decimal totalValue, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader, bool useCache = false);

        /// <summary>
        /// The two loan-product overloads that take chargeSection also accept optional
        /// termInMonths, topUpAmount and availableBalance, all defaulting to zero, so omitting them
        /// passes zero.
        /// </summary>
        List<TariffWrapper> ComputeTariffsByLoanProduct(Guid loanProductId, int knownChargeType, int chargeSection, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, int termInMonths = 0, decimal topUpAmount = 0m, decimal availableBalance = 0m, bool useCache = false);

        List<TariffWrapper> ComputeTariffsByLoanProduct(Guid loanProductId, int knownChargeType, int chargeSection, decimal totalValue, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader, int termInMonths = 0, decimal topUpAmount = 0m, decimal availableBalance = 0m, bool useCache = false);

        /// <summary>
        /// This pair drops chargeSection and the optional term and balance arguments. Instead it
        /// requires principalBalance and approvedAmount, leaving only useCache optional.
        /// </summary>
        List<TariffWrapper> ComputeTariffsByLoanProduct(Guid loanProductId, int knownChargeType, decimal totalValue, decimal principalBalance, decimal approvedAmount, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false);

        List<TariffWrapper> ComputeTariffsByLoanProduct(Guid loanProductId, int knownChargeType, decimal totalValue, decimal principalBalance, decimal approvedAmount, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader, bool useCache = false);

        List<TariffWrapper> ComputeTariffsByWithdrawalSettlementModeId(Guid withdrawalSettlementModeId, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false);

        List<TariffWrapper> ComputeTariffsByRefundType(Guid refundTypeId, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false);

        /// <summary>
        /// Disbursement-mode tariffs are offered only with the explicit chart-of-account debit
        /// triple, not with a CustomerAccountDTO.
        /// </summary>
        List<TariffWrapper> ComputeTariffsByLoanDisbursementModeId(Guid loanDisbursementModeId, decimal totalValue, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader, bool useCache = false);

        List<TariffWrapper> ComputeTariffsByBankersChequeBook(Guid bankersChequeBookId, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false);

        List<TariffWrapper> ComputeTariffsByBankersChequeBook(Guid bankersChequeBookId, decimal totalValue, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader, bool useCache = false);

        List<TariffWrapper> ComputeTariffsByEmolumentType(Guid emolumentTypeId, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false);

        /// <summary>
        /// Only this method takes a multiplier. It is typed double while the amount is decimal, so
        /// combining the two in C# requires an explicit conversion.
        /// </summary>
        List<TariffWrapper> ComputeTariffsByDebitType(Guid debitTypeId, decimal totalValue, double multiplier, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false);
    }
}
