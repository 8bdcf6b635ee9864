/*
 * Declares the application's direct query and command contract. It covers customer and account
 * lookups, batch entry totals and deletions, balance queries, standing order searches, dashboard
 * statistics, CRB extracts and morgue statistics. Every member takes a ServiceHeader; most take it
 * last, but some balance and aggregate methods put optional or timeout arguments after it. Many
 * queries come in both a synchronous and a Task-returning form, and several balance queries have
 * an archived form. Paginated searches take a page number and a page size.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.DTO.LoanOriginationsModule;
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.Services
{
    public interface ISqlCommandAppService
    {
        /// <summary>
        /// Returns a list, not a single customer, for one payroll number.
        /// </summary>
        List<CustomerDTO> FindCustomersByPayrollNumber(string payrollNumber, ServiceHeader serviceHeader);

        CustomerAccountDTO FindCustomerAccountById(Guid customerAccountId, ServiceHeader serviceHeader);

        /// <summary>
        /// Task-returning form of the lookup above, with the same parameters.
        /// </summary>
        Task<CustomerAccountDTO> FindCustomerAccountByIdAsync(Guid customerAccountId, ServiceHeader serviceHeader);

        List<CustomerAccountDTO> FindCustomerAccountsByTargetProductIdAndPayrollNumber(Guid targetProductId, string payrollNumber, ServiceHeader serviceHeader);

        /// <summary>
        /// Same search as the one above, further narrowed by a payroll number type id.
        /// </summary>
        List<CustomerAccountDTO> FindCustomerAccountsByTargetProductIdAndPayrollNumberTypeId(Guid targetProductId, Guid payrollNumberTypeId, string payrollNumber, ServiceHeader serviceHeader);

        List<CustomerAccountDTO> FindCustomerAccountsByTargetProductId(Guid targetProductId, ServiceHeader serviceHeader);

        /// <summary>
        /// The employer and credit type searches each pair that id with a loan product id; the
        /// target product searches take it alone or with a customer id.
        /// </summary>
        List<CustomerAccountDTO> FindCustomerAccountsGivenEmployerAndLoanProduct(Guid employerId, Guid loanProductId, ServiceHeader serviceHeader);

        List<CustomerAccountDTO> FindCustomerAccountsGivenCreditTypeAndLoanProduct(Guid creditTypeId, Guid loanProductId, ServiceHeader serviceHeader);

        List<CustomerAccountDTO> FindCustomerAccountsByTargetProductIdAndCustomerId(Guid targetProductId, Guid customerId, ServiceHeader serviceHeader);

        /// <summary>
        /// Each Delete method takes only the id of its batch, period or parent record and returns
        /// an int; the Find...Total methods take the same kind of id and return a decimal.
        /// </summary>
        int DeleteDebitBatchEntries(Guid debitBatchId, ServiceHeader serviceHeader);

        decimal FindCreditBatchEntriesTotal(Guid creditBatchId, ServiceHeader serviceHeader);

        /// <summary>
        /// These totals are bounded by a start and an end date and filtered by an integer code; the
        /// alternate channel form also takes a message type indicator string.
        /// </summary>
        decimal FindBankToMobileRequestsTotal(DateTime startDate, DateTime endDate, int transactionType, ServiceHeader serviceHeader);

        decimal FindBrokerRequestsTotal(DateTime startDate, DateTime endDate, int transactionType, ServiceHeader serviceHeader);

        decimal FindAlternateChannelRequestsTotal(DateTime startDate, DateTime endDate, int alternateChannelType, string messageTypeIndicator, ServiceHeader serviceHeader);

        decimal FindAccruedInterestBatchEntriesTotal(Guid accruedInterestBatchId, ServiceHeader serviceHeader);

        int DeleteCreditBatchEntries(Guid creditBatchId, ServiceHeader serviceHeader);

        int DeleteRefundBatchEntries(Guid refundBatchId, ServiceHeader serviceHeader);

        decimal FindWireTransferBatchEntriesTotal(Guid wireTransferBatchId, ServiceHeader serviceHeader);

        int DeleteWireTransferBatchEntries(Guid wireTransferBatchId, ServiceHeader serviceHeader);

        int DeleteAlternateChannelReconciliationEntries(Guid alternateChannelReconciliationPeriodId, ServiceHeader serviceHeader);

        int DeleteCreditBatchDiscrepancies(Guid creditBatchId, ServiceHeader serviceHeader);

        int DeleteJournalReversalBatchEntries(Guid journalReversalBatchId, ServiceHeader serviceHeader);

        int DeleteLoanDisbursementBatchEntries(Guid loanDisbursementBatchId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the month as an int, whereas CheckIndefiniteLoanCharges takes a month name and a
        /// tariff name as strings.
        /// </summary>
        int CheckCapitalization(Guid customerAccountId, int month, int interestCapitalizationMonths, ServiceHeader serviceHeader);

        int CheckIndefiniteLoanCharges(Guid customerAccountId, string monthName, string tariffName, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes only a posting period id and returns an int.
        /// </summary>
        int EndOfYearDividendComputation(Guid postingPeriodId, ServiceHeader serviceHeader);

        /// <summary>
        /// transactionDateFilter defaults to 0 here but to 2 in
        /// FindCustomerAccountAvailableBalance, so leaving it out of both calls does not apply the
        /// same filter.
        /// </summary>
        decimal FindCustomerAccountBookBalance(CustomerAccountDTO customerAccountDTO, int type, DateTime cutOffDate, ServiceHeader serviceHeader, bool considerMaturityPeriodForInvestmentAccounts = false, int transactionDateFilter = 0);

        /// <summary>
        /// Unlike the current form, considerMaturityPeriodForInvestmentAccounts has no default here
        /// and there is no transactionDateFilter; the async archived form defaults that flag to
        /// false.
        /// </summary>
        decimal FindArchivedCustomerAccountBookBalance(CustomerAccountDTO customerAccountDTO, int type, DateTime cutOffDate, ServiceHeader serviceHeader, bool considerMaturityPeriodForInvestmentAccounts);

        decimal FindCustomerAccountAvailableBalance(CustomerAccountDTO customerAccountDTO, DateTime cutOffDate, ServiceHeader serviceHeader, int transactionDateFilter = 2);

        decimal FindArchivedCustomerAccountAvailableBalance(CustomerAccountDTO customerAccountDTO, DateTime cutOffDate, ServiceHeader serviceHeader);

        /// <summary>
        /// Gives the balance of a reference entity under a given chart account, not of a customer
        /// account; the archived form takes the same parameters.
        /// </summary>
        decimal FindReferenceEntityAvailableBalance(Guid referenceId, Guid chartOfAccountId, DateTime cutOffDate, ServiceHeader serviceHeader);

        decimal FindArchivedReferenceEntityAvailableBalance(Guid referenceId, Guid chartOfAccountId, DateTime cutOffDate, ServiceHeader serviceHeader);

        /// <summary>
        /// Among the GL balance overloads, only this one takes a commandTimeout, placed after the
        /// ServiceHeader; the archived form and the branch overloads have none.
        /// </summary>
        decimal FindGlAccountBalance(Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, ServiceHeader serviceHeader, int commandTimeout);

        decimal FindArchivedGlAccountBalance(Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, ServiceHeader serviceHeader);

        /// <summary>
        /// The overloads below add a branch id, and then a posting period id, in front of the chart
        /// account id.
        /// </summary>
        decimal FindGlAccountBalance(Guid branchId, Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, ServiceHeader serviceHeader);

        decimal FindGlAccountBalance(Guid branchId, Guid chartOfAccountId, Guid postingPeriodId, DateTime cutOffDate, int transactionDateFilter, ServiceHeader serviceHeader);

        /// <summary>
        /// Bounded by a date range and narrowed by both loan product and branch.
        /// </summary>
        decimal FindDisbursedLoanCasesValue(Guid loanProductId, Guid branchId, DateTime startDate, DateTime endDate, ServiceHeader serviceHeader);

        /// <summary>
        /// Both payable computations take only a customer id.
        /// </summary>
        decimal ComputeDividendsPayable(Guid customerId, ServiceHeader serviceHeader);

        decimal ComputeFixedDepositsPayable(Guid customerId, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns two decimals and an int over a date range as an unnamed tuple, so callers must
        /// read the items by position.
        /// </summary>
        Tuple<decimal, decimal, int> FindGlAccountStatistics(Guid chartOfAccountId, DateTime startDate, DateTime endDate, int transactionDateFilter, ServiceHeader serviceHeader);

        /// <summary>
        /// Every standing order search takes a trigger code. The paginated ones also take a page
        /// number and size, and the search by product alone exists only in async form.
        /// </summary>
        List<StandingOrderDTO> FindStandingOrdersByEmployerAndTrigger(Guid employerId, int trigger, ServiceHeader serviceHeader);

        List<StandingOrderDTO> FindPaginatedStandingOrdersByEmployerAndProductAndTrigger(Guid employerId, Guid productId, int trigger, int pageNumber, int pageSize, ServiceHeader serviceHeader);

        Task<List<StandingOrderDTO>> FindPaginatedStandingOrdersByEmployerAndProductAndTriggerAsync(Guid employerId, Guid productId, int trigger, int pageNumber, int pageSize, ServiceHeader serviceHeader);

        List<StandingOrderDTO> FindPaginatedStandingOrdersByCreditTypeAndProductAndTrigger(Guid creditTypeId, Guid productId, int trigger, int pageNumber, int pageSize, ServiceHeader serviceHeader);

        Task<List<StandingOrderDTO>> FindPaginatedStandingOrdersByCreditTypeAndProductAndTriggerAsync(Guid creditTypeId, Guid productId, int trigger, int pageNumber, int pageSize, ServiceHeader serviceHeader);

        List<StandingOrderDTO> FindStandingOrdersByCustomerAndProductAndTrigger(Guid customerId, Guid productId, int trigger, ServiceHeader serviceHeader);

        Task<List<StandingOrderDTO>> FindStandingOrdersByCustomerAndProductAndTriggerAsync(Guid customerId, Guid productId, int trigger, ServiceHeader serviceHeader);

        Task<List<StandingOrderDTO>> FindPaginatedStandingOrdersByProductAndTriggerAsync(Guid productId, int trigger, int pageNumber, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Searches by the customer's third reference string instead of by an id.
        /// </summary>
        List<StandingOrderDTO> FindStandingOrdersByCustomerRerence3AndTrigger(string customerReference3, int trigger, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns one standing order for a benefactor and beneficiary account pair with a trigger,
        /// not a list.
        /// </summary>
        StandingOrderDTO FindStandingOrder(Guid benefactorCustomerAccountId, Guid beneficiaryCustomerAccountId, int trigger, ServiceHeader serviceHeader);

        /// <summary>
        /// Narrowed by a credit batch type code as well as the account.
        /// </summary>
        CreditBatchEntryDTO FindLastCreditBatchEntryByCustomerAccountId(Guid customerAccountId, int creditBatchType, ServiceHeader serviceHeader);

        /// <summary>
        /// Narrowed by loan product as well as customer.
        /// </summary>
        LoanCaseDTO FindLastLoanCaseByCustomerId(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader);

        /// <summary>
        /// Inserts a list of any element type into the named table and reports the outcome as a
        /// bool rather than as a row count.
        /// </summary>
        bool BulkInsert<T>(string tableName, IList<T> list, ServiceHeader serviceHeader);

        /// <summary>
        /// The result is a nullable DateTime, so callers must handle null.
        /// </summary>
        DateTime? CheckCustomerAccountLastWithdrawalDate(Guid customerAccountId, ServiceHeader serviceHeader);

        /// <summary>
        /// The Task-returning customer account balance forms take no transactionDateFilter, unlike
        /// the current synchronous forms.
        /// </summary>
        Task<decimal> FindCustomerAccountBookBalanceAsync(CustomerAccountDTO customerAccountDTO, int type, DateTime cutOffDate, ServiceHeader serviceHeader, bool considerMaturityPeriodForInvestmentAccounts = false);

        Task<decimal> FindArchivedCustomerAccountBookBalanceAsync(CustomerAccountDTO customerAccountDTO, int type, DateTime cutOffDate, ServiceHeader serviceHeader, bool considerMaturityPeriodForInvestmentAccounts = false);

        Task<decimal> FindCustomerAccountAvailableBalanceAsync(CustomerAccountDTO customerAccountDTO, DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<decimal> FindArchivedCustomerAccountAvailableBalanceAsync(CustomerAccountDTO customerAccountDTO, DateTime cutOffDate, ServiceHeader serviceHeader);

        /// <summary>
        /// The async GL balance overloads take a chart account id, alone or with a branch id; there
        /// is no posting period form and no commandTimeout.
        /// </summary>
        Task<decimal> FindGlAccountBalanceAsync(Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, ServiceHeader serviceHeader);

        Task<decimal> FindArchivedGlAccountBalanceAsync(Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, ServiceHeader serviceHeader);

        Task<decimal> FindGlAccountBalanceAsync(Guid branchId, Guid chartOfAccountId, DateTime cutOffDate, int transactionDateFilter, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a whole posting period DTO rather than an id or a date range.
        /// </summary>
        List<GeneralLegderAccountClosingBalance> FindGlAccountClosingBalances(PostingPeriodDTO postingPeriodDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a customer id and a product id.
        /// </summary>
        SuperSaverInterestDTO FindCustomerSuperSaverPayable(Guid customerId, Guid productId, ServiceHeader serviceHeader);

        /// <summary>
        /// Each of these totals takes the id of one parent record and returns a decimal.
        /// </summary>
        decimal FindJournalVoucherEntriesTotal(Guid journalVoucherId, ServiceHeader serviceHeader);

        decimal FindGeneralLedgerEntriesTotal(Guid generalLedgerId, ServiceHeader serviceHeader);

        decimal FindExpensePayableEntriesTotal(Guid expensePayableId, ServiceHeader serviceHeader);

        decimal FindAggregatedTemplateBalance(string valueComputationTag, DateTime cutOffDate, DateTime startDate, DateTime endDate, int transactionDateFilter, ServiceHeader serviceHeader, int commandTimeout);

        decimal FindReportSpoolEntryConstituentsTotal(Guid reportSpoolEntryId, ServiceHeader serviceHeader);

        decimal FindInterAccountTransferBatchEntriesTotal(Guid interAccountTransferBatchId, ServiceHeader serviceHeader);

        decimal FindBankToBankRequestEntriesTotal(Guid bankToBankRequestId, ServiceHeader serviceHeader);

        decimal FindPayToFosaEventEntriesTotal(Guid payToFosaEventId, ServiceHeader serviceHeader);

        decimal FindMobileToBankRequestEntriesTotal(Guid mobileToBankRequestId, ServiceHeader serviceHeader);

        decimal FindBankReconciliationEntriesTotal(Guid bankReconciliationPeriodId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a customer id and a loan product id and returns a wrapper rather than a single
        /// number.
        /// </summary>
        LoaneeIncomeAssessmentWrapper EvaluateLoaneeIncome(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader);

        /// <summary>
        /// Account searches by employer (paginated), by customer or by credit type, each paired
        /// with a product id.
        /// </summary>
        List<CustomerAccountDTO> FindPaginatedCustomerAccountsByEmployerAndProduct(Guid employerId, Guid productId, int pageNumber, int pageSize, ServiceHeader serviceHeader);

        List<CustomerAccountDTO> FindCustomerAccountsByCustomerAndProduct(Guid customerId, Guid productId, ServiceHeader serviceHeader);

        List<CustomerAccountDTO> FindCustomerAccountsByCreditTypeAndProduct(Guid creditTypeId, Guid productId, ServiceHeader serviceHeader);

        /// <summary>
        /// The daily and monthly forms take the same date range; the bed occupancy query takes only
        /// the header.
        /// </summary>
        Task<List<MorguePatientAdmissionSummaryDTO>> FindMorguePatientAdmissionDailySummaryStatisticsAsync(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader);

        Task<List<MorguePatientAdmissionSummaryDTO>> FindMorguePatientAdmissionMonthlySummaryStatisticsAsync(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader);

        Task<BedOccupancySummaryDTO> FindBedOccupancyStatisticsAsync(ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a reference string and an integer type and may return several channels.
        /// </summary>
        Task<List<AlternateChannelDTO>> FindAlternateChannelsByReferenceAndTypeAsync(string reference, int type, ServiceHeader serviceHeader);

        Task<string> FindPaycodeAccountNumberByCustomerIdAsync(Guid customerId, ServiceHeader serviceHeader);

        /// <summary>
        /// Synchronous only; takes a customer id and a mobile loan id.
        /// </summary>
        CreditScoreWrapper FindCreditScore(Guid customerId, Guid mobileLoanId, ServiceHeader serviceHeader);

        Task<List<DividendSlipDTO>> FindDividendSlipsAsync(Guid customerId, ServiceHeader serviceHeader);

        /// <summary>
        /// Every CRB extract is async, takes only a cut-off date and returns a list of its own
        /// wrapper type.
        /// </summary>
        Task<List<CRBIndividualConsumerEmployerAccountWrapper>> FindCRBIndividualConsumerEmployerAccountInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<List<CRBNonIndividualConsumerAccountWrapper>> FindCRBNonIndividualConsumerAccountInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<List<CRBCreditApplicationWrapper>> FindCRBCreditApplicationInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<List<CRBCollateralRegisterWrapper>> FindCRBCollateralRegisterInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<List<CRBStakeholderInformationWrapper>> FindCRBStakeholderInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<List<CRBGuarantorInformationWrapper>> FindCRBGuarantorInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<List<CRBBouncedChequeWrapper>> FindCRBBouncedChequeInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<List<CRBFraudulentActivityWrapper>> FindCRBFraudulentActivityInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<List<CRBGroupGuaranteeWrapper>> FindCRBGroupGuaranteeInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<List<CRBDailyPaymentInformationWrapper>> FindCRBDailyPaymentInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<List<CRBMobileFacilityWrapper>> FindCRBMobileFacilityInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        Task<List<CRBHistoricalCreditInformationWrapper>> FindCRBHistoricalCreditInformationAsync(DateTime cutOffDate, ServiceHeader serviceHeader);

        /// <summary>
        /// Counts the requests that carry the given TransID string.
        /// </summary>
        int CountMobileToBankRequestsByTransID(string transID, ServiceHeader serviceHeader);

        /// <summary>
        /// The membership dashboard queries take only a date range.
        /// </summary>
        DashboardMembershipStatisticsDTO FindDashboardMembershipStatistics(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader);

        List<DashboardGraphDTO> FindMembershipGrowthRate(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader);

        List<DashboardGraphDTO> FindMembershipByAgeRange(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader);

        List<DashboardGraphDTO> FindMembershipByGender(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader);

        /// <summary>
        /// The teller queries add a teller id to the date range, and the credit queries add a
        /// branch id.
        /// </summary>
        TellerDashboardStatisticsDTO FindTellerDashboardStatistics(DateTime startDate, DateTime endDate, Guid tellerId, ServiceHeader serviceHeader);

        CreditDashboardStatisticsDTO FindCreditDashboardStatistics(DateTime startDate, DateTime endDate, Guid branchId, ServiceHeader serviceHeader);

        List<TellerProgressionGraphDTO> FindTellerDepositsProgression(DateTime startDate, DateTime endDate, Guid tellerId, ServiceHeader serviceHeader);

        List<TellerProgressionGraphDTO> FindTellerWithdrawalsProgression(DateTime startDate, DateTime endDate, Guid tellerId, ServiceHeader serviceHeader);

        List<CreditDashboardLoanProductsSummaryDTO> FindCreditDashboardLoanProductSummary(DateTime startDate, DateTime endDate, Guid branchId, ServiceHeader serviceHeader);

        /// <summary>
        /// Keyed by a third-party reference string; returns a Task of bool.
        /// </summary>
        Task<bool> ResetUserLockoutEndAsync(string thirdPartyReference, ServiceHeader serviceHeader);
    }
}
