/*
 * Opens customer accounts and reads them back, filled in with their product's fields and, when
 * asked, with balances summed from journal entries. A new account gets a sequence number one
 * higher than the customer's existing accounts in the same product. Most lookups project accounts
 * to DTOs and then pass them through FetchCustomerAccountsProductDescription. That method reads
 * the savings, investment or loan product and builds the full account number.
 * FetchCustomerAccountBalances depends on that step having set the product GL ids. Reads run in
 * read-only database context scopes, and writes run in a scope that is saved once per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.InvestmentProductAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class CustomerAccountAppService : ICustomerAccountAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<CustomerAccount> _customerAccountRepository;
        /// <summary>
        /// Used to run the balance SQL and to get the pluralized journal entry table name.
        /// </summary>
        private readonly IRepository<JournalEntry> _journalEntryRepository;
        /// <summary>
        /// This and the next two services supply the product data that
        /// FetchCustomerAccountsProductDescription copies onto account DTOs.
        /// </summary>
        private readonly ISavingsProductAppService _savingsProductAppService;
        private readonly IInvestmentProductAppService _investmentProductAppService;
        private readonly ILoanProductAppService _loanProductAppService;

        /// <summary>
        /// Every dependency is required; a null one throws ArgumentNullException naming the missing
        /// argument.
        /// </summary>
        public CustomerAccountAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<CustomerAccount> customerAccountRepository, IRepository<JournalEntry> journalEntryRepository, ISavingsProductAppService savingsProductAppService, IInvestmentProductAppService investmentProductAppService, ILoanProductAppService loanProductAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (customerAccountRepository == null)
                throw new ArgumentNullException("customerAccountRepository");
            if (journalEntryRepository == null)
                throw new ArgumentNullException("journalEntryRepository");
            if (savingsProductAppService == null)
                throw new ArgumentNullException("savingsProductAppService");
            if (investmentProductAppService == null)
                throw new ArgumentNullException("investmentProductAppService");
            if (loanProductAppService == null)
                throw new ArgumentNullException("loanProductAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _customerAccountRepository = customerAccountRepository;
            _journalEntryRepository = journalEntryRepository;
            _savingsProductAppService = savingsProductAppService;
            _investmentProductAppService = investmentProductAppService;
            _loanProductAppService = loanProductAppService;
        }

        #region ICustomerAccountAppService Members

        public CustomerAccountDTO AddNewCustomerAccount(CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null and writes nothing.
            if (customerAccountDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // Only the fields passed here come from the DTO; the sequence number is counted
                // from the repository, so any sequence number on the DTO is ignored.
                var customerAccount = NewCustomerAccount(customerAccountDTO.CustomerId, customerAccountDTO.BranchId, customerAccountDTO.LoanCaseId, customerAccountDTO.CustomerAccountTypeProductCode, customerAccountDTO.CustomerAccountTypeTargetProductId, customerAccountDTO.CustomerAccountTypeTargetProductCode, customerAccountDTO.Remarks, serviceHeader);

                // The DTO's Description is stored as Reference1 on the entity.
                customerAccount.Reference1 = customerAccountDTO.Description;
                customerAccount.Status = customerAccountDTO.Status;
                customerAccount.RecordStatus = customerAccountDTO.RecordStatus;

                _customerAccountRepository.Add(customerAccount, serviceHeader);

                // The account is saved before it is projected, so the returned DTO is built from
                // the entity after saving.
                scope.SaveChanges(serviceHeader);

                var newCustomerAccountDTO = customerAccount.ProjectedAs<CustomerAccountDTO>();

                // Fills the returned DTO's product fields and full account number, using the
                // uncached product lookups.
                FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { newCustomerAccountDTO }, serviceHeader);

                return newCustomerAccountDTO;
            }
        }

        /// <summary>
        /// Opens an account for the customer in each product that the customer has no account in yet.
        /// </summary>
        public bool AddNewCustomerAccounts(CustomerDTO customerDTO, List<SavingsProductDTO> savingsProductDTOs, List<InvestmentProductDTO> investmentProductDTOs, List<LoanProductDTO> loanProductDTOs, ServiceHeader serviceHeader)
        {
            // A null customer returns false and writes nothing.
            if (customerDTO == null)
                return false;

            // Each tuple holds the product code (savings, investment or loan), the product id and
            // the product's own code.
            var products = new List<Tuple<int, Guid, int>>();

            (savingsProductDTOs ?? new List<SavingsProductDTO>()).ForEach(x => products.Add(Tuple.Create((int)ProductCode.Savings, x.Id, x.Code)));
            (investmentProductDTOs ?? new List<InvestmentProductDTO>()).ForEach(x => products.Add(Tuple.Create((int)ProductCode.Investment, x.Id, x.Code)));
            (loanProductDTOs ?? new List<LoanProductDTO>()).ForEach(x => products.Add(Tuple.Create((int)ProductCode.Loan, x.Id, x.Code)));

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The customer's existing accounts are loaded once and checked for every listed
                // product.
                var existing = _customerAccountRepository.AllMatching(CustomerAccountSpecifications.CustomerAccountWithCustomerId(customerDTO.Id), serviceHeader);

                // A product is skipped when any existing account targets its id. Example: a
                // customer who already has an account in savings product S gets new accounts only
                // for the other listed products.
                foreach (var product in products.Where(p => !existing.Any(x => x.CustomerAccountTypeTargetProductId == p.Item2)))
                    _customerAccountRepository.Add(NewCustomerAccount(customerDTO.Id, customerDTO.BranchId.GetValueOrDefault(), null, product.Item1, product.Item2, product.Item3, null, serviceHeader), serviceHeader);

                // One SaveChanges writes all new accounts together; true is returned even when no
                // account was added.
                scope.SaveChanges(serviceHeader);

                return true;
            }
        }

        /// <summary>
        /// Fills each account's product fields (description, code, GL accounts, limits) from its
        /// savings, investment or loan product.
        /// </summary>
        public void FetchCustomerAccountsProductDescription(List<CustomerAccountDTO> customerAccountDTOs, ServiceHeader serviceHeader, bool useCache = false)
        {
            // A null list does nothing; each DTO is changed in place.
            foreach (var customerAccountDTO in customerAccountDTOs ?? new List<CustomerAccountDTO>())
            {
                // A product code other than the three listed leaves the product fields as they
                // were, but the full account number is still rebuilt.
                switch ((ProductCode)customerAccountDTO.CustomerAccountTypeProductCode)
                {
                    case ProductCode.Savings:
                        // useCache chooses between the cached and the uncached product lookup,
                        // keyed by product id and the account's branch.
                        var savingsProductDTO = useCache
                            ? _savingsProductAppService.FindCachedSavingsProduct(customerAccountDTO.CustomerAccountTypeTargetProductId, customerAccountDTO.BranchId, serviceHeader)
                            : _savingsProductAppService.FindSavingsProduct(customerAccountDTO.CustomerAccountTypeTargetProductId, customerAccountDTO.BranchId, serviceHeader);
                        // If the product is not found, the DTO's product fields keep their
                        // previous values.
                        if (savingsProductDTO != null)
                        {
                            customerAccountDTO.CustomerAccountTypeTargetProductCode = savingsProductDTO.Code;
                            customerAccountDTO.CustomerAccountTypeTargetProductDescription = savingsProductDTO.Description;
                            customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId = savingsProductDTO.ChartOfAccountId;
                            customerAccountDTO.CustomerAccountTypeTargetProductMaximumBalance = savingsProductDTO.MaximumBalance;
                            customerAccountDTO.CustomerAccountTypeTargetProductMinimumBalance = savingsProductDTO.MinimumBalance;
                            customerAccountDTO.CustomerAccountTypeTargetProductAnnualPercentageYield = (double)savingsProductDTO.AnnualPercentageYield;
                            customerAccountDTO.CustomerAccountTypeTargetProductIsDefault = savingsProductDTO.IsDefault;
                            customerAccountDTO.CustomerAccountTypeTargetProductPermitMultipleCustomerAccounts = savingsProductDTO.PermitMultipleCustomerAccounts;
                            customerAccountDTO.CustomerAccountTypeTargetProductInterestPayableChartOfAccountId = savingsProductDTO.InterestPayableChartOfAccountId;
                            customerAccountDTO.CustomerAccountTypeTargetProductInterestExpenseChartOfAccountId = savingsProductDTO.InterestExpenseChartOfAccountId;
                            customerAccountDTO.CustomerAccountTypeTargetProductOperatingBalance = savingsProductDTO.OperatingBalance;
                        }
                        break;
                    case ProductCode.Investment:
                        var investmentProductDTO = useCache
                            ? _investmentProductAppService.FindCachedInvestmentProduct(customerAccountDTO.CustomerAccountTypeTargetProductId, serviceHeader)
                            : _investmentProductAppService.FindInvestmentProduct(customerAccountDTO.CustomerAccountTypeTargetProductId, serviceHeader);
                        if (investmentProductDTO != null)
                        {
                            customerAccountDTO.CustomerAccountTypeTargetProductCode = investmentProductDTO.Code;
                            customerAccountDTO.CustomerAccountTypeTargetProductDescription = investmentProductDTO.Description;
                            customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId = investmentProductDTO.ChartOfAccountId;
                            customerAccountDTO.CustomerAccountTypeTargetProductMaximumBalance = investmentProductDTO.MaximumBalance;
                            customerAccountDTO.CustomerAccountTypeTargetProductAnnualPercentageYield = (double)investmentProductDTO.AnnualPercentageYield;
                        }
                        break;
                    case ProductCode.Loan:
                        // Loan products are always read without the cache, whatever useCache says.
                        var loanProductDTO = _loanProductAppService.FindLoanProduct(customerAccountDTO.CustomerAccountTypeTargetProductId, serviceHeader);
                        if (loanProductDTO != null)
                        {
                            customerAccountDTO.CustomerAccountTypeTargetProductCode = loanProductDTO.Code;
                            customerAccountDTO.CustomerAccountTypeTargetProductDescription = loanProductDTO.Description;
                            customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId = loanProductDTO.ChartOfAccountId;
                            customerAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId = loanProductDTO.InterestReceivableChartOfAccountId;
                            customerAccountDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId = loanProductDTO.InterestReceivedChartOfAccountId;
                            customerAccountDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId = loanProductDTO.InterestChargedChartOfAccountId;
                            customerAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId = loanProductDTO.PenaltyReceivableChartOfAccountId;
                            // The rounding type and section come from the loan product's loan
                            // registration settings.
                            customerAccountDTO.CustomerAccountTypeTargetProductRoundingType = loanProductDTO.LoanRegistrationRoundingType;
                            customerAccountDTO.CustomerAccountTypeTargetProductSection = loanProductDTO.LoanRegistrationLoanProductSection;
                        }
                        break;
                }

                // Example: branch code 1, product code 2, target product code 5 and sequence 3
                // give "1-2-5-3"; the number is built even when no product was found, using the
                // code the DTO already held.
                customerAccountDTO.FullAccountNumber = string.Format("{0}-{1}-{2}-{3}", customerAccountDTO.BranchCode, customerAccountDTO.CustomerAccountTypeProductCode, customerAccountDTO.CustomerAccountTypeTargetProductCode, customerAccountDTO.CustomerAccountTypeSequenceNumber);
            }
        }

        /// <summary>
        /// Fills each order's beneficiary fields from its beneficiary account and that account's product.
        /// </summary>
        public void FetchCustomerAccountsProductDescription(List<StandingOrderDTO> standingOrderDTOs, ServiceHeader serviceHeader, bool useCache = false)
        {
            foreach (var standingOrderDTO in standingOrderDTOs ?? new List<StandingOrderDTO>())
            {
                // The beneficiary is loaded with its product fields already filled, so values such
                // as its full account number and product description are ready to copy.
                var beneficiaryCustomerAccountDTO = FindCustomerAccountDTO(standingOrderDTO.BeneficiaryCustomerAccountId, serviceHeader, useCache);

                // An order whose beneficiary id is empty or whose account is not found is left
                // unchanged.
                if (beneficiaryCustomerAccountDTO == null)
                    continue;

                standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeProductCode = beneficiaryCustomerAccountDTO.CustomerAccountTypeProductCode;
                standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeTargetProductId = beneficiaryCustomerAccountDTO.CustomerAccountTypeTargetProductId;
                standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeTargetProductCode = beneficiaryCustomerAccountDTO.CustomerAccountTypeTargetProductCode;
                standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeSequenceNumber = beneficiaryCustomerAccountDTO.CustomerAccountTypeSequenceNumber;
                standingOrderDTO.BeneficiaryCustomerAccountLoanCaseId = beneficiaryCustomerAccountDTO.LoanCaseId;
                standingOrderDTO.BeneficiaryFullAccountNumber = beneficiaryCustomerAccountDTO.FullAccountNumber;
                // BeneficiaryProductProductCode receives the same product code as the beneficiary
                // account's product code above.
                standingOrderDTO.BeneficiaryProductProductCode = beneficiaryCustomerAccountDTO.CustomerAccountTypeProductCode;
                standingOrderDTO.BeneficiaryProductDescription = beneficiaryCustomerAccountDTO.CustomerAccountTypeTargetProductDescription;
                standingOrderDTO.BeneficiaryProductRoundingType = beneficiaryCustomerAccountDTO.CustomerAccountTypeTargetProductRoundingType;
            }
        }

        /// <summary>
        /// Fills each execution's benefactor and beneficiary product descriptions from its accounts' products.
        /// </summary>
        public void FetchCustomerAccountsProductDescription(List<StandingOrderHistoryDTO> standingOrderHistoryDTOs, ServiceHeader serviceHeader, bool useCache = false)
        {
            foreach (var standingOrderHistoryDTO in standingOrderHistoryDTOs ?? new List<StandingOrderHistoryDTO>())
            {
                // Each execution costs two account lookups, and each lookup also fetches that
                // account's product.
                var benefactorCustomerAccountDTO = FindCustomerAccountDTO(standingOrderHistoryDTO.BenefactorCustomerAccountId, serviceHeader, useCache);
                var beneficiaryCustomerAccountDTO = FindCustomerAccountDTO(standingOrderHistoryDTO.BeneficiaryCustomerAccountId, serviceHeader, useCache);

                // A missing account sets the description to null instead of keeping the old value.
                standingOrderHistoryDTO.BenefactorProductDescription = benefactorCustomerAccountDTO != null ? benefactorCustomerAccountDTO.CustomerAccountTypeTargetProductDescription : null;
                standingOrderHistoryDTO.BeneficiaryProductDescription = beneficiaryCustomerAccountDTO != null ? beneficiaryCustomerAccountDTO.CustomerAccountTypeTargetProductDescription : null;
            }
        }

        /// <summary>
        /// Sums the posted journal entries of each account (up to the cut-off value date when
        /// given): a loan's principal, interest and penalty balances are the sums on its product's
        /// principal, interest receivable and penalty receivable GL accounts, and the book balance
        /// is their total. Credits are positive, so a loan's balances are negative.
        /// </summary>
        public void FetchCustomerAccountBalances(List<CustomerAccountDTO> customerAccountDTOs, ServiceHeader serviceHeader, DateTime? cutOffDate = null)
        {
            // The table name is the configured prefix plus the journal entry repository's
            // pluralized name in lower case.
            var table = DefaultSettings.Instance.TablePrefix + _journalEntryRepository.Pluralize().ToLowerInvariant();

            // With a cut-off date the query adds valuedate <= @CutOffDate; without one, the
            // CutOffDate parameter is still passed but the SQL does not use it.
            var sql = string.Format("SELECT chartofaccountid AS ChartOfAccountId, SUM(amount) AS Amount FROM {0} WHERE customeraccountid = @CustomerAccountId{1} GROUP BY chartofaccountid",
                table, cutOffDate.HasValue ? " AND valuedate <= @CutOffDate" : string.Empty);

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                foreach (var customerAccountDTO in customerAccountDTOs ?? new List<CustomerAccountDTO>())
                {
                    // The product GL ids are needed below to pick the right rows, so accounts not
                    // yet filled in are completed first with cached lookups.
                    if (customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId == Guid.Empty)
                        FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader, true);

                    // One query runs per account, returning one summed row for each GL account
                    // that the account's entries touch.
                    var balances = _journalEntryRepository.DatabaseSqlQuery<GLAccountBalance>(sql, serviceHeader, new { CustomerAccountId = customerAccountDTO.Id, CutOffDate = cutOffDate }).ToList();

                    // Rows on any other GL account are ignored, and Sum over no rows is 0, so an
                    // account with no matching entries gets zero balances.
                    customerAccountDTO.PrincipalBalance = balances.Where(x => x.ChartOfAccountId == customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId).Sum(x => x.Amount);
                    customerAccountDTO.InterestBalance = balances.Where(x => x.ChartOfAccountId == customerAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId).Sum(x => x.Amount);
                    customerAccountDTO.PenaltyBalance = balances.Where(x => x.ChartOfAccountId == customerAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId).Sum(x => x.Amount);
                    customerAccountDTO.BookBalance = customerAccountDTO.PrincipalBalance + customerAccountDTO.InterestBalance + customerAccountDTO.PenaltyBalance;
                    // The available balance is set equal to the book balance; nothing is held back
                    // here.
                    customerAccountDTO.AvailableBalance = customerAccountDTO.BookBalance;
                }
            }
        }

        /// <summary>
        /// The public lookup always reads the product without the cache.
        /// </summary>
        public CustomerAccountDTO FindCustomerAccountDTO(Guid customerAccountId, ServiceHeader serviceHeader)
        {
            return FindCustomerAccountDTO(customerAccountId, serviceHeader, false);
        }

        public List<CustomerAccountDTO> FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(Guid customerId, Guid customerAccountTypeTargetProductId, ServiceHeader serviceHeader)
        {
            return FindCustomerAccountDTOs(CustomerAccountSpecifications.CustomerAccountWithCustomerIdAndTargetProductId(customerId, customerAccountTypeTargetProductId), serviceHeader);
        }

        public List<CustomerAccountDTO> FindCustomerAccountDTOsByCustomerIdLoanCaseIdAndCustomerAccountTypeTargetProductId(Guid customerId, Guid? loanCaseId, Guid customerAccountTypeTargetProductId, ServiceHeader serviceHeader)
        {
            // The two specifications are combined with &, so the loan case must also equal the
            // given loanCaseId.
            return FindCustomerAccountDTOs(CustomerAccountSpecifications.CustomerAccountWithCustomerIdAndTargetProductId(customerId, customerAccountTypeTargetProductId) & new DirectSpecification<CustomerAccount>(x => x.LoanCaseId == loanCaseId), serviceHeader);
        }

        public List<CustomerAccountDTO> FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCode(Guid customerId, int customerAccountTypeProductCode, ServiceHeader serviceHeader)
        {
            // Wraps the single code in an array and reuses the multi-code lookup.
            return FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCodes(customerId, new[] { customerAccountTypeProductCode }, serviceHeader);
        }

        public List<CustomerAccountDTO> FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCodes(Guid customerId, int[] customerAccountTypeProductCodes, ServiceHeader serviceHeader)
        {
            return FindCustomerAccountDTOs(CustomerAccountSpecifications.CustomerAccountWithCustomerIdAndProductCodes(customerId, customerAccountTypeProductCodes), serviceHeader);
        }

        public List<CustomerAccountSummaryDTO> FindCustomerAccountSummaryDTOsByCustomerIdAndCustomerAccountTypeTargetProductIds(Guid customerId, Guid[] customerAccountTypeTargetProductIds, ServiceHeader serviceHeader)
        {
            // Accounts are filled in before they are projected, so the summaries carry the product
            // fields.
            return FindCustomerAccountDTOs(CustomerAccountSpecifications.CustomerAccountWithCustomerIdAndTargetProductIds(customerId, customerAccountTypeTargetProductIds), serviceHeader)
                .ProjectedAsCollection<CustomerAccountSummaryDTO>();
        }

        public PageCollectionInfo<CustomerAccountSummaryDTO> FindCustomerAccountSummaryDTOsByCustomerAccountTypeTargetProductId(Guid customerAccountTypeTargetProductId, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            return FindCustomerAccountSummaries(CustomerAccountSpecifications.CustomerAccountWithTargetProductId(customerAccountTypeTargetProductId), pageIndex, pageSize, serviceHeader);
        }

        public PageCollectionInfo<CustomerAccountSummaryDTO> FindCustomerAccountSummaryDTOsByProductCode(int productCode, string text, int status, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            return FindCustomerAccountSummaries(CustomerAccountSpecifications.CustomerAccountWithProductCodeAndStatus(productCode, status, text), pageIndex, pageSize, serviceHeader);
        }

        public CustomerAccountSummaryDTO FindCustomerAccountSummary(Guid customerAccountId, ServiceHeader serviceHeader)
        {
            var customerAccountDTO = FindCustomerAccountDTO(customerAccountId, serviceHeader);

            // Returns null when the id is empty or no account has it.
            return customerAccountDTO != null ? customerAccountDTO.ProjectedAs<CustomerAccountSummaryDTO>() : null;
        }

        public List<CustomerAccountDTO> FindCustomerAccountsByCustomerId(Guid customerId, ServiceHeader serviceHeader)
        {
            return FindCustomerAccountDTOs(CustomerAccountSpecifications.CustomerAccountWithCustomerId(customerId), serviceHeader);
        }

        public PageCollectionInfo<CustomerAccountDTO> FindCustomerAccountsByCustomerId(Guid customerId, bool includeBalances, bool includeProductDescription, int pageIndex, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The page size is the largest configured page size, so the caller chooses only
                // the page index.
                var page = _customerAccountRepository.AllMatchingPaged<CustomerAccountDTO>(CustomerAccountSpecifications.CustomerAccountWithCustomerId(customerId), pageIndex, DefaultSettings.Instance.PageSizes.Max(), null, true, serviceHeader);

                // Balances need the product GL ids, so asking for balances also fetches the
                // product fields first.
                if (includeProductDescription || includeBalances)
                    FetchCustomerAccountsProductDescription(page.PageCollection, serviceHeader, true);

                if (includeBalances)
                    FetchCustomerAccountBalances(page.PageCollection, serviceHeader);

                return page;
            }
        }

        public List<CustomerAccountSummaryDTO> FindCustomerAccountsByCustomerSerialNumber(int customerSerialNumber, int customerAccountTypeProductCode, int customerAccountTypeTargetProductCode, int customerAccountSerialNumber, ServiceHeader serviceHeader)
        {
            // Accounts are found by customer serial number, product code, target product code and
            // account serial number, filled in with product fields, then projected to summaries.
            return FindCustomerAccountDTOs(CustomerAccountSpecifications.CustomerAccountWithCustomerSerialNumber(customerSerialNumber, customerAccountTypeProductCode, customerAccountTypeTargetProductCode, customerAccountSerialNumber), serviceHeader)
                .ProjectedAsCollection<CustomerAccountSummaryDTO>();
        }

        #endregion

        /// <summary>
        /// A sum of journal entries on one GL account.
        /// </summary>
        public class GLAccountBalance
        {
            /// <summary>
            /// The SQL column aliases ChartOfAccountId and Amount map each result row onto these
            /// properties.
            /// </summary>
            public Guid ChartOfAccountId { get; set; }

            public decimal Amount { get; set; }
        }

        private CustomerAccount NewCustomerAccount(Guid customerId, Guid branchId, Guid? loanCaseId, int productCode, Guid targetProductId, int targetProductCode, string remarks, ServiceHeader serviceHeader)
        {
            // The count is taken before the new account is added. Example: a customer with two
            // accounts in the product gets sequence number 3.
            var sequenceNumber = _customerAccountRepository.AllMatchingCount(CustomerAccountSpecifications.CustomerAccountWithCustomerIdAndTargetProductId(customerId, targetProductId), serviceHeader) + 1;

            return CustomerAccountFactory.CreateCustomerAccount(customerId, branchId, loanCaseId, productCode, targetProductId, targetProductCode, sequenceNumber, remarks);
        }

        /// <summary>
        /// An empty id returns null without running a query.
        /// </summary>
        private CustomerAccountDTO FindCustomerAccountDTO(Guid customerAccountId, ServiceHeader serviceHeader, bool useCache)
        {
            if (customerAccountId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var customerAccountDTO = _customerAccountRepository.Get<CustomerAccountDTO>(customerAccountId, serviceHeader);

                // Only a found account is filled in, using the cached or uncached product lookup
                // as the caller chose.
                if (customerAccountDTO != null)
                    FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader, useCache);

                return customerAccountDTO;
            }
        }

        /// <summary>
        /// Product fields are always filled from the cached product lookups.
        /// </summary>
        private List<CustomerAccountDTO> FindCustomerAccountDTOs(ISpecification<CustomerAccount> specification, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var customerAccountDTOs = _customerAccountRepository.AllMatching<CustomerAccountDTO>(specification, serviceHeader);

                FetchCustomerAccountsProductDescription(customerAccountDTOs, serviceHeader, true);

                return customerAccountDTOs;
            }
        }

        /// <summary>
        /// The page's DTOs are filled in before projection, so the summaries carry product fields,
        /// and ItemsCount is copied from the DTO page.
        /// </summary>
        private PageCollectionInfo<CustomerAccountSummaryDTO> FindCustomerAccountSummaries(ISpecification<CustomerAccount> specification, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var page = _customerAccountRepository.AllMatchingPaged<CustomerAccountDTO>(specification, pageIndex, pageSize, null, true, serviceHeader);

                FetchCustomerAccountsProductDescription(page.PageCollection, serviceHeader, true);

                return new PageCollectionInfo<CustomerAccountSummaryDTO> { PageCollection = page.PageCollection.ProjectedAsCollection<CustomerAccountSummaryDTO>(), ItemsCount = page.ItemsCount };
            }
        }
    }
}
