/*
 * Runs the loan disbursement queue. It creates queue entries for loan cases, posts a queued loan
 * into the ledger, and later pays the posted money out in pieces to a customer account or a
 * supplier. Posting builds one disbursement journal plus child journals for tariffs, upfront
 * interest, attached-loan offsets and deductibles, collecting LoanCaseDeductionDTO rows alongside,
 * then saves the journals in one BulkSave whose callback writes the deductions and follow-up
 * records. A queue must be Active to post, and posting switches it to Processed. Only Processed
 * queues get an AvailableBalance computed, and each transfer checks that balance and then records
 * a LoanDisbursementSchedule row, so later checks subtract it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.ControlModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.MicroCreditModule;
using Application.MainBoundedContext.MicroCreditModule.Services;
using Application.MainBoundedContext.Services;
using Application.MainBoundedContext.ThirdPartyModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountCarryForwardAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseDeductionAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementQueueAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementScheduleAgg;
using Domain.Seedwork;
using Valrezo.EntityFramework.Interfaces;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    /// <summary>
    /// Holds only the readonly dependencies set in the constructor and no state of its own, so each
    /// call works purely from what it reads through them. Methods here call each other: posting and
    /// both transfers start from FindLoanDisbursementQueue, and the transfers rely on
    /// FetchLoanDisbursementQueueBalances and UpdateDisbursementSchedules.
    /// </summary>
    public class LoanDisbursementQueueAppService : ILoanDisbursementQueueAppService
    {
        /// <summary>
        /// Lookups in this class open CreateReadOnly scopes. CreateLoanDisbursementQueue,
        /// UpdateDisbursementSchedules and MarkLoanDisbursementQueuePosted open Create scopes and
        /// commit with SaveChanges. Journals are not saved through these scopes but through the
        /// journal posting service's BulkSave.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanDisbursementQueue> _loanDisbursementQueueRepository;
        /// <summary>
        /// Each schedule row is one payout already taken from a queue.
        /// FetchLoanDisbursementQueueBalances sums them to shrink the available balance, and
        /// UpdateDisbursementSchedules adds new ones after a transfer's journals are saved.
        /// </summary>
        private readonly IRepository<LoanDisbursementSchedule> _loanDisbursementScheduleRepository;
        /// <summary>
        /// Only read here, by FindLoanCaseDeductions. Deductions produced while posting are written
        /// through the loan case service's UpdateLoanCaseDeductions instead.
        /// </summary>
        private readonly IRepository<LoanCaseDeduction> _loanCaseDeductionRepository;
        /// <summary>
        /// Used to find or create the borrower's loan account and deductible accounts, and to
        /// refresh product descriptions and balances on attached-loan and deductible accounts
        /// before offset and cap amounts are worked out from them.
        /// </summary>
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly ILoanProductAppService _loanProductAppService;
        private readonly ICommissionAppService _commissionAppService;
        private readonly IMicroCreditGroupAppService _microCreditGroupAppService;
        private readonly ILoanCaseAppService _loanCaseAppService;
        /// <summary>
        /// Supplies Pmt and RepaymentSchedule. Posting uses them to size standing-order
        /// instalments, the minimum interest figure and upfront interest.
        /// </summary>
        private readonly IFinancialsService _financialsService;
        private readonly ISqlCommandAppService _sqlCommandAppService;
        /// <summary>
        /// PerformDoubleEntry fills a Journal's two ledger sides in memory. BulkSave persists a
        /// list of journals and reports back through a callback whose RowCount decides each posting
        /// method's result.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        /// <summary>
        /// Posting and both transfers return false without writing anything when this service
        /// yields no current posting period, because every journal is stamped with that period's
        /// Id.
        /// </summary>
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        /// <summary>
        /// Used only to evaluate loan application minimums for loans whose interest charge mode is
        /// Periodic. The returned flags decide whether prorated interest is charged at posting.
        /// </summary>
        private readonly ILoanGuarantorAppService _loanGuarantorAppService;
        private readonly IStandingOrderAppService _standingOrderAppService;
        private readonly IAssetFinanceOrderAppService _assetFinanceOrderAppService;
        private readonly ISupplierAppService _supplierAppService;
        /// <summary>
        /// Called once, after a successful posting save, to process loan instalment alerts for the
        /// posted loan case.
        /// </summary>
        private readonly IBrokerService _brokerService;
        /// <summary>
        /// BuildEdmsUrl is run on every DTO the two Find methods return, so callers receive queue
        /// DTOs only after this step.
        /// </summary>
        private readonly IEdmsProxyService _edmsProxyService;

        /// <summary>
        /// Every one of the nineteen dependencies is checked for null, so a service wired with a
        /// missing dependency fails at construction with ArgumentNullException instead of partway
        /// through a posting.
        /// </summary>
        public LoanDisbursementQueueAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<LoanDisbursementQueue> loanDisbursementQueueRepository,
            IRepository<LoanDisbursementSchedule> loanDisbursementScheduleRepository,
            IRepository<LoanCaseDeduction> loanCaseDeductionRepository,
            ICustomerAccountAppService customerAccountAppService,
            ILoanProductAppService loanProductAppService,
            ICommissionAppService commissionAppService,
            IMicroCreditGroupAppService microCreditGroupAppService,
            ILoanCaseAppService loanCaseAppService,
            IFinancialsService financialsService,
            ISqlCommandAppService sqlCommandAppService,
            IJournalEntryPostingService journalEntryPostingService,
            IPostingPeriodAppService postingPeriodAppService,
            ILoanGuarantorAppService loanGuarantorAppService,
            IStandingOrderAppService standingOrderAppService,
            IAssetFinanceOrderAppService assetFinanceOrderAppService,
            ISupplierAppService supplierAppService,
            IBrokerService brokerService,
            IEdmsProxyService edmsProxyService)
        {
            // The checks run in this order, not in parameter order, so if several arguments are
            // null the exception names the first one in this list.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");

            if (loanProductAppService == null)
                throw new ArgumentNullException("loanProductAppService");

            if (commissionAppService == null)
                throw new ArgumentNullException("commissionAppService");

            if (microCreditGroupAppService == null)
                throw new ArgumentNullException("microCreditGroupAppService");

            if (loanCaseAppService == null)
                throw new ArgumentNullException("loanCaseAppService");

            if (financialsService == null)
                throw new ArgumentNullException("financialsService");

            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");

            if (loanDisbursementQueueRepository == null)
                throw new ArgumentNullException("loanDisbursementQueueRepository");

            if (loanDisbursementScheduleRepository == null)
                throw new ArgumentNullException("loanDisbursementScheduleRepository");

            if (loanCaseDeductionRepository == null)
                throw new ArgumentNullException("loanCaseDeductionRepository");

            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");

            if (postingPeriodAppService == null)
                throw new ArgumentNullException("postingPeriodAppService");

            if (loanGuarantorAppService == null)
                throw new ArgumentNullException("loanGuarantorAppService");

            if (standingOrderAppService == null)
                throw new ArgumentNullException("standingOrderAppService");

            if (assetFinanceOrderAppService == null)
                throw new ArgumentNullException("assetFinanceOrderAppService");

            if (supplierAppService == null)
                throw new ArgumentNullException("supplierAppService");

            if (brokerService == null)
                throw new ArgumentNullException("brokerService");

            if (edmsProxyService == null)
                throw new ArgumentNullException("edmsProxyService");

            // Plain field assignment. Nothing is called on the dependencies while constructing.
            this._dbContextScopeFactory = dbContextScopeFactory;
            this._loanDisbursementQueueRepository = loanDisbursementQueueRepository;
            this._loanDisbursementScheduleRepository = loanDisbursementScheduleRepository;
            this._loanCaseDeductionRepository = loanCaseDeductionRepository;
            this._customerAccountAppService = customerAccountAppService;
            this._loanProductAppService = loanProductAppService;
            this._commissionAppService = commissionAppService;
            this._financialsService = financialsService;
            this._sqlCommandAppService = sqlCommandAppService;
            this._journalEntryPostingService = journalEntryPostingService;
            this._postingPeriodAppService = postingPeriodAppService;
            this._microCreditGroupAppService = microCreditGroupAppService;
            this._loanCaseAppService = loanCaseAppService;
            this._loanGuarantorAppService = loanGuarantorAppService;
            this._standingOrderAppService = standingOrderAppService;
            this._assetFinanceOrderAppService = assetFinanceOrderAppService;
            this._supplierAppService = supplierAppService;
            this._brokerService = brokerService;
            this._edmsProxyService = edmsProxyService;
        }

        /// <summary>
        /// Returns null both for Guid.Empty and for an Id with no row, so callers such as the
        /// posting and transfer methods treat both cases as "queue not found" and return false.
        /// </summary>
        public LoanDisbursementQueueDTO FindLoanDisbursementQueue(Guid loanDisbursementQueueId, ServiceHeader serviceHeader)
        {
            // Skips the database entirely for an empty Id.
            if (loanDisbursementQueueId == Guid.Empty)
                return null;

            // The read-only scope is disposed when the method returns, so the projected DTO, not
            // the tracked entity, is what leaves this method.
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var loanDisbursementQueue = this._loanDisbursementQueueRepository.Get(loanDisbursementQueueId, serviceHeader);

                if (loanDisbursementQueue != null)
                {
                    // Projects the entity to its DTO first. The loan case, product and
                    // chart-of-account fields that posting reads all come from this projection.
                    var result = loanDisbursementQueue.ProjectedAs<LoanDisbursementQueueDTO>();
                    this._edmsProxyService.BuildEdmsUrl(serviceHeader, result);
                    return result;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Fills AvailableBalance on each DTO in place and returns nothing. A null or empty list is
        /// ignored. Queues in any status other than Processed keep whatever AvailableBalance the
        /// projection gave them.
        /// </summary>
        public void FetchLoanDisbursementQueueBalances(List<LoanDisbursementQueueDTO> loanDisbursementQueues, ServiceHeader serviceHeader)
        {
            if (loanDisbursementQueues.IsNotNull() && loanDisbursementQueues.Any())
            {
                loanDisbursementQueues.ForEach(loanDisbursementQueue =>
                {
                    // Only posted queues have money to pay out. The transfer methods call this
                    // right before comparing the requested amount with AvailableBalance.
                    if (loanDisbursementQueue.Status == (byte) EntityStatus.Processed)
                    {
                        var totalDeductionAmount = 0.0M;
                        var totalDisbursementScheduleAmount = 0.0M;
                        // Deductions are looked up by the queue's loan case, not by the queue. Any
                        // deductions stored against the case count against this queue's balance.
                        var loanCaseDeductionDTOs = FindLoanCaseDeductions(loanDisbursementQueue.LoanCaseId, serviceHeader);

                        // Both helpers return null instead of an empty list when nothing matches,
                        // so each total stays 0 unless rows exist.
                        if (loanCaseDeductionDTOs.IsNotNull() && loanCaseDeductionDTOs.Any())
                        {
                            totalDeductionAmount = loanCaseDeductionDTOs.Sum(x => x.Amount);
                        }

                        var loanDisbursementScheduleDTOs = FindLoanDisbursementSchedules(
                            loanDisbursementQueue.Id, serviceHeader);

                        if (loanDisbursementScheduleDTOs.IsNotNull() && loanDisbursementScheduleDTOs.Any())
                        {
                            totalDisbursementScheduleAmount = loanDisbursementScheduleDTOs.Sum(x => x.Amount);
                        }

                        // Disbursed amount minus everything already deducted at posting and
                        // everything already paid out. For example, disbursed 100,000 with
                        // deductions of 12,000 and schedules of 30,000 gives 100,000 − (12,000 +
                        // 30,000) = 58,000. The result can be negative if deductions and payouts
                        // exceed the disbursed amount.
                        loanDisbursementQueue.AvailableBalance = loanDisbursementQueue.LoanCaseDisbursedAmount -
                                                                 (totalDeductionAmount + totalDisbursementScheduleAmount);
                    }
                });
            }
        }

        /// <summary>
        /// Returns one page of queues matching the date range, text and loanCaseFilter through the
        /// shared specification. Returns null when the repository yields no page collection, not an
        /// empty page.
        /// </summary>
        public PageCollectionInfo<LoanDisbursementQueueDTO> FindLoanDisbursementQueues(DateTime startDate, DateTime endDate, string text,
            int loanCaseFilter,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = LoanDisbursementQueueSpecifications.LoanDisbursementQueueWithDateRangeAndFullText(startDate, endDate, text, loanCaseFilter);
                // Pages are ordered by SequentialId, the only ordering given to the paged query.
                var orderings = new List<string> { "SequentialId" };

                var pageCollection = this._loanDisbursementQueueRepository.AllMatchingPaged(criteria, pageIndex, pageSize, orderings, true, serviceHeader);

                if (pageCollection != null)
                {
                    var loanDisbursementQueueDTOs = pageCollection.PageCollection.ProjectedAsCollection<LoanDisbursementQueueDTO>();
                    // ItemsCount is the repository's count for the whole match, not just this
                    // page, so callers can compute page totals.
                    var itemsCount = pageCollection.ItemsCount;
                    // The EDMS URL step is run on the page's DTOs as an array before they are
                    // wrapped for the caller.
                    this._edmsProxyService.BuildEdmsUrl(serviceHeader, loanDisbursementQueueDTOs.ExtendedToArray());

                    return new PageCollectionInfo<LoanDisbursementQueueDTO> { PageCollection = loanDisbursementQueueDTOs, ItemsCount = itemsCount };
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the Id is empty or the queue has no schedules.
        /// FetchLoanDisbursementQueueBalances relies on its null check for this.
        /// </summary>
        public List<LoanDisbursementScheduleDTO> FindLoanDisbursementSchedules(Guid loanDisbursementQueueId, ServiceHeader serviceHeader)
        {
            if (loanDisbursementQueueId == Guid.Empty)
                return null;

            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = LoanDisbursementScheduleSpecifications.LoanDisbursementScheduleWithLoanDisbursementQueueId(loanDisbursementQueueId);
                var loanDisbursementSchedules = this._loanDisbursementScheduleRepository.AllMatching(criteria, serviceHeader);

                if (loanDisbursementSchedules.IsNotNull() && loanDisbursementSchedules.Any())
                {
                    return loanDisbursementSchedules.ProjectedAsCollection<LoanDisbursementScheduleDTO>();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Creates an Active queue entry for a loan case and returns true if the save wrote rows.
        /// Returns false without touching the database when the mode DTO or its ChartOfAccountId is
        /// null. The mode's chart of account becomes the queue's payout account that all later
        /// journals use.
        /// </summary>
        public bool CreateLoanDisbursementQueue(Guid loanCaseId, LoanDisbursementModeDTO loanDisbursementModeDTO, ServiceHeader serviceHeader)
        {
            var result = false;

            if (loanDisbursementModeDTO != null)
            {
                // The cast to Guid below needs a value. A mode without a chart account cannot be
                // queued.
                if (loanDisbursementModeDTO.ChartOfAccountId != null)
                {
                    using (var dbContextScope = this._dbContextScopeFactory.Create())
                    {
                        var loanDisbursementQueue = LoanDisbursementQueueFactory.CreateLoanDisbursementQueue(loanCaseId, (Guid)loanDisbursementModeDTO.ChartOfAccountId, loanDisbursementModeDTO.Description, serviceHeader);
                        // Serial numbers are the table's current maximum plus one, queried from
                        // the prefixed, pluralized table name. An empty table yields ISNULL(NULL,
                        // 0) + 1 = 1, and a table whose highest serial is 41 gives 42. The value
                        // is read before the insert in the same scope.
                        loanDisbursementQueue.SerialNumber =
                            this._loanDisbursementQueueRepository.DatabaseSqlQuery<int>(string.Format("SELECT ISNULL(MAX(SerialNumber),0) + 1 AS Expr1 FROM {0}{1}",DefaultSettings.Instance.TablePrefix, this._loanDisbursementQueueRepository.Pluralize()), serviceHeader).
                                FirstOrDefault();
                        // Active is the only status MarkLoanDisbursementQueuePosted accepts. A
                        // queue created with any other status could never be posted.
                        loanDisbursementQueue.Status = (byte)EntityStatus.Active;
                        _loanDisbursementQueueRepository.Add(loanDisbursementQueue, serviceHeader);
                        // SaveChanges returns the number of rows written, so true here means the
                        // queue row was inserted.
                        result = dbContextScope.SaveChanges(serviceHeader) > 0;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Posts a queued loan. It finds or creates the borrower's loan account and builds the
        /// disbursement journal and all related journals and deductions in memory. It flips the
        /// queue from Active to Processed, then saves everything in one BulkSave. Returns false if
        /// the queue, posting period or loan account is missing, or if the queue is no longer
        /// Active.
        /// </summary>
        public bool PostLoanDisbursementQueue(Guid loanDisbursementQueueId, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;
            var loanDisbursementQueueDTO = FindLoanDisbursementQueue(loanDisbursementQueueId, serviceHeader);

            if (loanDisbursementQueueDTO == null)
                return result;

            // Every journal built below carries this period's Id. Without a current period nothing
            // is posted.
            var postingPeriodDTO = this._postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);

            if (postingPeriodDTO == null)
                return result;

            CustomerAccountDTO customerLoanAccountDTO = null;
            // Looks for an existing account of this customer for this loan case and loan product,
            // so reposting the same case reuses its loan account instead of creating a second one.
            List<CustomerAccountDTO> customerAccountDTOs = this._customerAccountAppService.FindCustomerAccountDTOsByCustomerIdLoanCaseIdAndCustomerAccountTypeTargetProductId(
                loanDisbursementQueueDTO.LoanCaseCustomerId, loanDisbursementQueueDTO.LoanCaseId, loanDisbursementQueueDTO.LoanCaseLoanProductId, serviceHeader);

            if (customerAccountDTOs.IsNotNull() && customerAccountDTOs.Any())
            {
                // If several accounts match, only the first returned is used for every journal and
                // standing order below.
                customerLoanAccountDTO = customerAccountDTOs.First();
            }
            else
            {
                // No loan account exists yet, so one is opened with the loan product as its target
                // product, in Current status. RecordStatus is set to 2 as given.
                CustomerAccountDTO dto = new CustomerAccountDTO
                {
                    BranchId = loanDisbursementQueueDTO.LoanCaseBranchId,
                    CustomerId = loanDisbursementQueueDTO.LoanCaseCustomerId,
                    LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                    CustomerAccountTypeProductCode = (int)ProductCode.Loan,
                    CustomerAccountTypeTargetProductId = loanDisbursementQueueDTO.LoanCaseLoanProductId,
                    CustomerAccountTypeTargetProductCode = loanDisbursementQueueDTO.LoanCaseLoanProductCode,
                    Status = (int)AccountStatus.Current,
                    RecordStatus = 2
                };

                // AddNewCustomerAccount may return null. The null check below then leaves
                // customerLoanAccountDTO null and the method returns false.
                dto = this._customerAccountAppService.AddNewCustomerAccount(dto, serviceHeader);

                if (dto.IsNotNull())
                {
                    customerLoanAccountDTO = dto;
                }
            }

            // Everything below posts against this account. Without it the method returns false and
            // nothing is written.
            if (customerLoanAccountDTO.IsNotNull())
            {
                // journals gathers everything for the final BulkSave, and loanCaseDeductionDTOs
                // gathers every amount taken out of the loan. The deductions are written only if
                // that save reports rows.
                var journals = new List<Journal>();
                var customerAccountCarryForwards = new List<CustomerAccountCarryForward>();
                var loanCaseDeductionDTOs = new List<LoanCaseDeductionDTO>();
                
                // These three strings label every journal in this posting. For a product described
                // as "Development Loan" the primary description is "Development
                // Loan-Disbursement", and the reference is "Queue#" followed by the queue's padded
                // serial number.
                string primaryDescription = string.Format("{0}-Disbursement", loanDisbursementQueueDTO.LoanCaseLoanProductDescription);
                string secondaryDescription = string.Format("{0}-{1}", loanDisbursementQueueDTO.Description, loanDisbursementQueueDTO.LoanCaseDocumentReferenceNumber);
                string reference = string.Format("Queue#{0}", loanDisbursementQueueDTO.PaddedSerialNumber);
                // Stays null unless the loan's interest charge mode is Periodic. The
                // prorated-interest block near the end only runs when it is set.
                LoanCaseMinimumsDTO loanCaseMinimumsDTO = null;

                // The disbursement journal for the full approved amount. Its first argument is
                // null, while every child journal below passes this journal's Id there, which ties
                // the tariff, interest, offset and deductible journals to it.
                Journal disbursementJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id,
                    loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, loanDisbursementQueueDTO.LoanCaseApprovedAmount, primaryDescription, secondaryDescription, reference,
                    moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader);
                // Posts the approved amount between the queue's chart account and the loan
                // product's chart account, with the borrower's loan account on both
                // customer-account arguments.
                this._journalEntryPostingService.PerformDoubleEntry(disbursementJournal, loanDisbursementQueueDTO.ChartOfAccountId,
                    loanDisbursementQueueDTO.LoanCaseLoanProductChartOfAccountId, customerLoanAccountDTO, customerLoanAccountDTO);

                journals.Add(disbursementJournal);

                // Loan-loading tariffs are computed on the approved amount and the registration
                // term in months, for the borrower's loan account.
                var tariffWrappers =
                    this._commissionAppService.ComputeTariffsByLoanProduct(loanDisbursementQueueDTO.LoanCaseLoanProductId, (int) KnownChargeType.LoanProductLoanLoading,
                        (int) KnownChargeSection.LoanProduct, loanDisbursementQueueDTO.LoanCaseApprovedAmount,
                        customerLoanAccountDTO, serviceHeader, loanDisbursementQueueDTO.LoanCaseLoanRegistrationTermInMonths, 0, 0, true);

                if (tariffWrappers.IsNotNull() && tariffWrappers.Any())
                {
                    tariffWrappers.ForEach(tariff =>
                    {
                        // One child journal per loan-loading tariff. The tariff's Type is passed
                        // as the last argument, and its credit and debit GL accounts come from the
                        // tariff itself.
                        var journal = JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                            loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, tariff.Amount, tariff.Description, secondaryDescription, reference,
                            moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader, (byte)tariff.Type);
                        this._journalEntryPostingService.PerformDoubleEntry(journal, tariff.CreditGLAccountId, tariff.DebitGLAccountId, 
                            customerLoanAccountDTO, customerLoanAccountDTO);
                        journals.Add(journal);
                    });

                    // The loan-loading total is stored as the audit top-up amount. It is added to
                    // the approved amount below to form the principal that the repayment schedule
                    // is computed on.
                    loanDisbursementQueueDTO.LoanCaseAuditTopUpAmount = tariffWrappers.Sum(x => x.Amount);
                }

                // Minimums are only evaluated for Periodic interest. Whether prorated interest is
                // capitalised later depends on the flags this call returns.
                if (loanDisbursementQueueDTO.LoanCaseLoanInterestChargeMode == (byte) InterestChargeMode.Periodic)
                {
                    loanCaseMinimumsDTO = this._loanGuarantorAppService.EvaluateLoanApplicationMinimums(loanDisbursementQueueDTO.LoanCaseLoanProductId,
                        loanDisbursementQueueDTO.LoanCaseApprovedAmount, loanDisbursementQueueDTO.LoanCaseCustomerEmployerId, serviceHeader);
                }

                // Switches the queue from Active to Processed before anything is saved. A queue
                // that is not Active makes this return false, so the method stops there, the
                // in-memory journals are dropped, and a queue cannot be posted twice. If a later
                // step fails, the queue stays Processed.
                if (this.MarkLoanDisbursementQueuePosted(loanDisbursementQueueDTO, serviceHeader))
                {
                    // Schedule principal is approved amount plus loan-loading tariffs. For
                    // example, 100,000 approved with 2,000 of tariffs is amortised as 102,000.
                    var loanAmount = loanDisbursementQueueDTO.LoanCaseApprovedAmount + loanDisbursementQueueDTO.LoanCaseAuditTopUpAmount;

                    // The loan amount is passed negated to both Pmt and RepaymentSchedule, so the
                    // instalment and the amortisation table are computed from the same principal,
                    // term, frequency, rate, rounding and calculation mode.
                    var paymentPerPeriodActual = (decimal)this._financialsService.Pmt(loanDisbursementQueueDTO.LoanCaseLoanInterestCalculationMode, loanDisbursementQueueDTO.LoanCaseLoanRegistrationTermInMonths,
                        loanDisbursementQueueDTO.LoanCaseLoanRegistrationPaymentFrequencyPerYear, loanDisbursementQueueDTO.LoanCaseLoanInterestAnnualPercentageRate,
                        (double)-loanAmount, loanDisbursementQueueDTO.LoanCaseLoanRegistrationRoundingType);

                    var amortizationTableEntries =
                        this._financialsService.RepaymentSchedule(loanDisbursementQueueDTO.LoanCaseLoanRegistrationTermInMonths,
                            loanDisbursementQueueDTO.LoanCaseLoanRegistrationPaymentFrequencyPerYear, loanDisbursementQueueDTO.LoanCaseLoanRegistrationGracePeriod,
                            loanDisbursementQueueDTO.LoanCaseLoanInterestCalculationMode, loanDisbursementQueueDTO.LoanCaseLoanInterestAnnualPercentageRate,
                            (double)-loanAmount, loanDisbursementQueueDTO.LoanCaseLoanRegistrationRoundingType,
                            rebaseDueDate:
                                loanDisbursementQueueDTO.LoanCaseLoanRegistrationRebasePaymentDueDate);

                    // The first period's scheduled interest, raised to the registration's minimum
                    // interest amount if that is higher. For example, first interest 800 with a
                    // minimum of 1,000 gives 1,000.
                    var minimumInterestAmount = Math.Max(amortizationTableEntries.First().InterestPayment, loanDisbursementQueueDTO.LoanCaseLoanRegistrationMinimumInterestAmount);

                    // One standing order is created or updated per repayment mode on the loan
                    // case. With no repayments, no standing orders are touched and the monthly
                    // payback amount is left unchanged.
                    var loanCaseRepaymentDTOs = this._loanCaseAppService.FindLoanCaseRepayments(loanDisbursementQueueDTO.LoanCaseId, serviceHeader);

                    if (loanCaseRepaymentDTOs.IsNotNull() && loanCaseRepaymentDTOs.Any())
                    {
                        // Sums principal plus interest over all repayment modes. After the loop it
                        // replaces the monthly payback amount.
                        var totalPrincipalInterestAmount = 0.0M;

                        foreach (var loanCaseRepaymentDTO in loanCaseRepaymentDTOs)
                        {
                            // Looks for existing standing orders paying into the new loan account
                            // with this repayment mode's trigger, so reposting updates an order
                            // instead of adding a duplicate.
                            var standingOrderDTOs =
                                this._standingOrderAppService.FindStandingOrdersByBeneficiaryCustomerAccountId(
                                    customerLoanAccountDTO.Id, loanCaseRepaymentDTO.LoanRepaymentModeStandingOrderTrigger,
                                    serviceHeader, false);

                            if (standingOrderDTOs.IsNotNull() && standingOrderDTOs.Any())
                            {
                                // Only the first matching standing order is updated. Any others
                                // with the same beneficiary and trigger are left as they are.
                                var standingOrderDTO = standingOrderDTOs.FirstOrDefault();

                                if (standingOrderDTO != null)
                                {
                                    standingOrderDTO.ChargeType = (int) StandingOrderChargeType.LoanPayment;
                                    standingOrderDTO.Trigger = loanCaseRepaymentDTO.LoanRepaymentModeStandingOrderTrigger;
                                    // The loan case's credit type wins when set. Otherwise the
                                    // repayment mode's credit type is used.
                                    standingOrderDTO.CreditTypeId = loanDisbursementQueueDTO.LoanCaseCreditTypeId.HasValue
                                        ? loanDisbursementQueueDTO.LoanCaseCreditTypeId
                                        : loanCaseRepaymentDTO.LoanRepaymentModeCreditTypeId;
                                    standingOrderDTO.PaymentPerPeriod = paymentPerPeriodActual;

                                    // A non-zero principal stored on the repayment mode overrides
                                    // the first scheduled principal payment.
                                    standingOrderDTO.Principal = loanCaseRepaymentDTO.Principal != 0.0M
                                        ? loanCaseRepaymentDTO.Principal
                                        : amortizationTableEntries.First().PrincipalPayment;

                                    // The interest is never below minimumInterestAmount, whether
                                    // it comes from the repayment mode or from the first scheduled
                                    // interest payment.
                                    standingOrderDTO.Interest = Math.Max(minimumInterestAmount, loanCaseRepaymentDTO.Interest != 0.0M
                                        ? loanCaseRepaymentDTO.Interest
                                        : amortizationTableEntries.First().InterestPayment);

                                    // Recovery starts today when the product disregards the grace
                                    // period. Otherwise it starts today plus the grace period in
                                    // days, for example today plus 30 for a 30-day grace period.
                                    standingOrderDTO.DurationStartDate = loanDisbursementQueueDTO.LoanCaseLoanProductDisregardGracePeriodForInitialRecoveryDate
                                        ? DateTime.Now
                                        : DateTime.Now.AddDays(loanDisbursementQueueDTO.LoanCaseLoanRegistrationGracePeriod);
                                    // The order runs until the last due date in the amortisation
                                    // table.
                                    standingOrderDTO.DurationEndDate = amortizationTableEntries.Last().DueDate;
                                    standingOrderDTO.ScheduleFrequency = loanDisbursementQueueDTO.LoanCaseLoanRegistrationPaymentFrequencyPerYear;
                                    standingOrderDTO.IsLocked = false;
                                    standingOrderDTO.Remarks = string.Empty;
                                    standingOrderDTO.BeneficiaryProductProductCode = (int) ProductCode.Loan;
                                    standingOrderDTO.BeneficiaryProductRoundingType = loanDisbursementQueueDTO.LoanCaseLoanRegistrationRoundingType;


                                    // Added before the switch below may overwrite Principal and
                                    // Interest, so the running total uses the values set above,
                                    // not the averaged ones.
                                    totalPrincipalInterestAmount += standingOrderDTO.Principal + standingOrderDTO.Interest;

                                    // When start and end fall on the same instant, the end is
                                    // pushed to the last day of that month so the order does not
                                    // have a zero-length duration.
                                    if (standingOrderDTO.DurationStartDate == standingOrderDTO.DurationEndDate)
                                    {
                                        standingOrderDTO.DurationEndDate =
                                            UberUtil.GetLastDayOfMonth(standingOrderDTO.DurationEndDate);
                                    }

                                    // For straight-line and both table modes, the per-period
                                    // figures become averages over the whole schedule. Other
                                    // calculation modes keep the values set above.
                                    switch ((InterestCalculationMode)loanDisbursementQueueDTO.LoanCaseLoanInterestCalculationMode)
                                    {
                                        case InterestCalculationMode.StraightLine:
                                        case InterestCalculationMode.TableCalculationModeArrears:
                                        case InterestCalculationMode.TableCalculationModeAdvance:
                                            // Totals are divided by the term in months, not by the
                                            // number of schedule rows. For example, 12,000 total
                                            // principal and 1,200 total interest over 12 months
                                            // give 1,000 principal, 100 interest and a 1,100
                                            // payment per period.
                                            standingOrderDTO.Principal = amortizationTableEntries.Sum(x => x.PrincipalPayment) /
                                                                         loanDisbursementQueueDTO.
                                                                             LoanCaseLoanRegistrationTermInMonths;
                                            standingOrderDTO.Interest = amortizationTableEntries.Sum(x => x.InterestPayment) /
                                                                        loanDisbursementQueueDTO.
                                                                            LoanCaseLoanRegistrationTermInMonths;
                                            standingOrderDTO.PaymentPerPeriod = standingOrderDTO.Principal + standingOrderDTO.Interest;
                                            // This value is overwritten by
                                            // totalPrincipalInterestAmount once the loop ends.
                                            loanDisbursementQueueDTO.LoanCaseMonthlyPaybackAmount = standingOrderDTO.PaymentPerPeriod;
                                            break;
                                    }

                                    // Persists the edited order through the standing order
                                    // service, one call per repayment mode.
                                    this._standingOrderAppService.UpdateStandingOrder(standingOrderDTO, serviceHeader);
                                }
                            }
                            else
                            {
                                // No matching order exists, so a new chargeable one is created
                                // with the same principal, interest, dates and credit-type rules
                                // used for updates.
                                var standingOrderDTO = new StandingOrderDTO
                                {
                                    ChargeType = (int) StandingOrderChargeType.LoanPayment,
                                    Trigger = loanCaseRepaymentDTO.LoanRepaymentModeStandingOrderTrigger,
                                    CreditTypeId = loanDisbursementQueueDTO.LoanCaseCreditTypeId.HasValue
                                        ? loanDisbursementQueueDTO.LoanCaseCreditTypeId
                                        : loanCaseRepaymentDTO.LoanRepaymentModeCreditTypeId,
                                    BeneficiaryCustomerAccountId = customerLoanAccountDTO.Id,
                                    BeneficiaryProductProductCode = (int) ProductCode.Loan,
                                    BeneficiaryProductRoundingType = loanDisbursementQueueDTO.LoanCaseLoanRegistrationRoundingType,
                                    PaymentPerPeriod = paymentPerPeriodActual,
                                    Principal = loanCaseRepaymentDTO.Principal != 0.0M
                                        ? loanCaseRepaymentDTO.Principal
                                        : amortizationTableEntries.First().PrincipalPayment,
                                    Interest = Math.Max(minimumInterestAmount, loanCaseRepaymentDTO.Interest != 0.0M
                                        ? loanCaseRepaymentDTO.Interest
                                        : amortizationTableEntries.First().InterestPayment),
                                    DurationStartDate = loanDisbursementQueueDTO.LoanCaseLoanProductDisregardGracePeriodForInitialRecoveryDate
                                        ? DateTime.Now
                                        : DateTime.Now.AddDays(loanDisbursementQueueDTO.LoanCaseLoanRegistrationGracePeriod),
                                    DurationEndDate = amortizationTableEntries.Last().DueDate,
                                    ScheduleFrequency = loanDisbursementQueueDTO.LoanCaseLoanRegistrationPaymentFrequencyPerYear,
                                    Chargeable = true
                                };

                                // Like the update path, the total takes Principal and Interest
                                // before the averaging switch below can change them.
                                totalPrincipalInterestAmount += standingOrderDTO.Principal + standingOrderDTO.Interest;

                                if (standingOrderDTO.DurationStartDate == standingOrderDTO.DurationEndDate)
                                {
                                    standingOrderDTO.DurationEndDate =
                                        UberUtil.GetLastDayOfMonth(standingOrderDTO.DurationEndDate);
                                }

                                switch ((InterestCalculationMode)loanDisbursementQueueDTO.LoanCaseLoanInterestCalculationMode)
                                {
                                    case InterestCalculationMode.StraightLine:
                                    case InterestCalculationMode.TableCalculationModeArrears:
                                    case InterestCalculationMode.TableCalculationModeAdvance:
                                        standingOrderDTO.Principal = amortizationTableEntries.Sum(x => x.PrincipalPayment) /
                                                                     loanDisbursementQueueDTO.LoanCaseLoanRegistrationTermInMonths;
                                        standingOrderDTO.Interest = amortizationTableEntries.Sum(x => x.InterestPayment) /
                                                                    loanDisbursementQueueDTO.LoanCaseLoanRegistrationTermInMonths;
                                        standingOrderDTO.PaymentPerPeriod = standingOrderDTO.Principal + standingOrderDTO.Interest;
                                        loanDisbursementQueueDTO.LoanCaseMonthlyPaybackAmount = standingOrderDTO.PaymentPerPeriod;
                                        break;
                                }

                                // The Fuzzy fields copy the final values after any averaging, so
                                // they match what the order actually charges.
                                standingOrderDTO.FuzzyPaymentPerPeriod = standingOrderDTO.PaymentPerPeriod;
                                standingOrderDTO.FuzzyPrincipal = standingOrderDTO.Principal;
                                standingOrderDTO.FuzzyInterest = standingOrderDTO.Interest;

                                // Only new orders go through AddNewStandingOrder. Updated orders
                                // were saved above.
                                this._standingOrderAppService.AddNewStandingOrder(standingOrderDTO, serviceHeader);
                            }
                        }

                        // The monthly payback becomes the sum of principal plus interest over all
                        // repayment modes, as set before averaging.
                        loanDisbursementQueueDTO.LoanCaseMonthlyPaybackAmount = totalPrincipalInterestAmount;
                    }

                    //Raise Disbursement Mode Charges
                    this._commissionAppService.ComputeTariffsByLoanDisbursementModeId(loanDisbursementQueueDTO.LoanCaseLoanDisbursementModeId ?? Guid.Empty,
                        loanDisbursementQueueDTO.LoanCaseApprovedAmount, loanDisbursementQueueDTO.ChartOfAccountId, loanDisbursementQueueDTO.ChartOfAccountAccountCode, 
                        loanDisbursementQueueDTO.ChartOfAccountAccountName, serviceHeader, true).ForEach(tariff =>
                        {
                            // Disbursement-mode tariffs are computed on the approved amount, with
                            // Guid.Empty used when the loan case has no disbursement mode. Each
                            // tariff becomes a child journal and a PrincipalLoanTariffs deduction
                            // against the borrower's loan account.
                            var journal = JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, tariff.Amount, tariff.Description, secondaryDescription, reference,
                                moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader, (byte)tariff.Type);
                            this._journalEntryPostingService.PerformDoubleEntry(journal, tariff.CreditGLAccountId, tariff.DebitGLAccountId, 
                                customerLoanAccountDTO, customerLoanAccountDTO);
                            journals.Add(journal);
                            loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO
                            {
                                LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                                CustomerAccountId = customerLoanAccountDTO.Id,
                                Category = (int)LoanCaseDeductionCategory.PrincipalLoanTariffs,
                                Description = tariff.Description,
                                Amount = tariff.Amount
                            });
                        });

                    //Capture Attached Loan Charges
                    var attachedLoans =
                        this._loanCaseAppService.FindAttachedLoansByLoanCaseId(loanDisbursementQueueDTO.LoanCaseId, true, serviceHeader);

                    // Stays at the approved amount and is the base passed to the service-fee
                    // tariff computation below.
                    var attachedLoansAmount = loanDisbursementQueueDTO.LoanCaseApprovedAmount;

                    // Stays 0 unless a matching attached loan has an outstanding principal to
                    // offset. It then becomes approved amount minus the principal offset. Both the
                    // service-fee tariffs and the deductible basis read it.
                    var topLoanAmount = 0.0M;

                    if (attachedLoans.IsNotNull() && attachedLoans.Any())
                    {
                        foreach (var attachedLoan in attachedLoans)
                        {
                            // Only attached loans owned by the same customer and on the same loan
                            // product as the new loan count as top-ups here.
                            if (attachedLoan.CustomerAccountCustomerId == loanDisbursementQueueDTO.LoanCaseCustomerId && attachedLoan.CustomerAccountCustomerAccountTypeTargetProductId == customerLoanAccountDTO.CustomerAccountTypeTargetProductId)
                            {
                                var attachedLoanPrincipalOffsetAmount = 0.0M;

                                // The code treats a negative principal balance as money owed,
                                // negating it to a positive offset figure. A zero or positive
                                // balance leaves the offset at 0.
                                switch (attachedLoan.PrincipalBalance * -1 > 0)
                                {
                                    case true:
                                        // With partial offsetting permitted and a partial amount
                                        // given, the offset is the smaller of that amount and the
                                        // outstanding principal. Otherwise the whole outstanding
                                        // principal is offset.
                                        if (attachedLoan.LoanCaseLoanRegistrationPermitPartialOffsetting)
                                        {
                                            if (attachedLoan.PartialPrincipalOffset.HasValue)
                                            {
                                                attachedLoanPrincipalOffsetAmount =
                                                    Math.Min(attachedLoan.PrincipalBalance * -1, attachedLoan.PartialPrincipalOffset.Value);
                                            }
                                            else
                                            {
                                                attachedLoanPrincipalOffsetAmount =
                                                    attachedLoan.PrincipalBalance * -1;
                                            }
                                        }
                                        else
                                        {
                                            attachedLoanPrincipalOffsetAmount =
                                                attachedLoan.PrincipalBalance * -1;
                                        }
                                        break;
                                }

                                // Overwritten for each matching attached loan, so with several
                                // matches only the last one counts. For example, approved 100,000
                                // with an attached principal balance of −40,000 gives 100,000 −
                                // 40,000 = 60,000.
                                topLoanAmount = loanDisbursementQueueDTO.LoanCaseApprovedAmount - attachedLoanPrincipalOffsetAmount;
                            }
                        }
                    }

                    //Raise Attached Loan Charges
                    var tariffs =
                        this._commissionAppService.ComputeTariffsByLoanProduct(loanDisbursementQueueDTO.LoanCaseLoanProductId, (int) KnownChargeType.LoanProductServiceFeeCharge,
                            (int) KnownChargeSection.LoanProduct, attachedLoansAmount, loanDisbursementQueueDTO.ChartOfAccountId,
                            loanDisbursementQueueDTO.ChartOfAccountAccountCode, loanDisbursementQueueDTO.ChartOfAccountAccountName, serviceHeader,
                                loanDisbursementQueueDTO.LoanCaseLoanRegistrationTermInMonths, topLoanAmount, 0, true);

                    // Service-fee tariffs (the call above) use the approved amount as the base and
                    // receive topLoanAmount as a further argument. Each becomes a child journal
                    // and a deduction.
                    if (tariffs.IsNotNull() && tariffs.Any())
                    {
                        tariffs.ForEach(tariff =>
                        {
                            var journal = JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, tariff.Amount, tariff.Description, secondaryDescription, reference,
                                moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader, (byte)tariff.Type);
                            this._journalEntryPostingService.PerformDoubleEntry(journal, tariff.CreditGLAccountId, tariff.DebitGLAccountId,
                                customerLoanAccountDTO, customerLoanAccountDTO);
                            journals.Add(journal);
                            loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO
                            {
                                LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                                CustomerAccountId = customerLoanAccountDTO.Id,
                                Category = tariff.DynamicCharge != null
                                    ? tariff.DynamicCharge.DeductionCategory
                                    : (int)LoanCaseDeductionCategory.ServiceFeeTariffs,
                                Description = tariff.Description,
                                Amount = tariff.Amount
                            });
                        });
                    }


                    // Upfront interest charges the whole schedule's interest at disbursement, but
                    // never less than the monthly minimum times the term.
                    if (loanDisbursementQueueDTO.LoanCaseLoanInterestChargeMode == (byte) InterestChargeMode.UpFront)
                    {
                        var dynamicInterestChargedUpFrontAmount =
                            Convert.ToDecimal(amortizationTableEntries.Sum(x => x.InterestPayment));
                        // For example, a minimum interest amount of 500 over a 12-month term gives
                        // 6,000. The larger of this and the schedule's total interest is charged.
                        var loanRegistrationMinimumInterestAmount =
                            loanDisbursementQueueDTO.LoanCaseLoanRegistrationMinimumInterestAmount *
                            loanDisbursementQueueDTO.LoanCaseLoanRegistrationTermInMonths;
                        var chargedAmount = Math.Max(dynamicInterestChargedUpFrontAmount,
                            loanRegistrationMinimumInterestAmount);

                        // Nothing is posted when both figures are 0.
                        if (chargedAmount != 0.0M)
                        {
                            // Rounded with the registration's rounding type. The same rounded
                            // amount is used for the charge and for any settlement and recovery
                            // journals.
                            chargedAmount = chargedAmount.ApplyRounding(loanDisbursementQueueDTO.LoanCaseLoanRegistrationRoundingType);

                            // Posts the interest charge between the product's interest-charged and
                            // interest-receivable chart accounts against the borrower's loan
                            // account.
                            Journal chargeJournal =
                                JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                    loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, chargedAmount,
                                    "Interest Charged Upfront", secondaryDescription, reference,
                                    moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader);
                            this._journalEntryPostingService.PerformDoubleEntry(chargeJournal,
                                loanDisbursementQueueDTO.LoanCaseLoanProductInterestChargedChartOfAccountId,
                                loanDisbursementQueueDTO.LoanCaseLoanProductInterestReceivableChartOfAccountId, customerLoanAccountDTO, customerLoanAccountDTO);
                            journals.Add(chargeJournal);

                            // When interest is also recovered upfront, two more journals settle
                            // the receivable from the queue's chart account and move it from
                            // charged to received. A deduction records the amount taken from the
                            // payout.
                            if (loanDisbursementQueueDTO.LoanCaseLoanInterestRecoveryMode ==
                                (int) InterestRecoveryMode.PaidUpFront)
                            {
                                // Moves the charged amount between the interest receivable account
                                // and the queue's chart account, so it comes out of the money
                                // being disbursed.
                                Journal settlementJournal =
                                    JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                        loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, chargedAmount,
                                        "Interest Paid Upfront", secondaryDescription, reference,
                                        moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader);
                                this._journalEntryPostingService.PerformDoubleEntry(settlementJournal,
                                    loanDisbursementQueueDTO.LoanCaseLoanProductInterestReceivableChartOfAccountId,
                                    loanDisbursementQueueDTO.ChartOfAccountId,
                                    customerLoanAccountDTO, customerLoanAccountDTO);
                                journals.Add(settlementJournal);

                                // Posts the same amount between the interest-received and
                                // interest-charged accounts, following the settlement above.
                                Journal recoveryJournal =
                                    JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                        loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, chargedAmount,
                                        "Interest Paid Upfront", secondaryDescription, reference,
                                        moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader);
                                this._journalEntryPostingService.PerformDoubleEntry(recoveryJournal,
                                    loanDisbursementQueueDTO.LoanCaseLoanProductInterestReceivedChartOfAccountId,
                                    loanDisbursementQueueDTO.LoanCaseLoanProductInterestChargedChartOfAccountId,
                                    customerLoanAccountDTO, customerLoanAccountDTO);
                                journals.Add(recoveryJournal);

                                // Recorded so FetchLoanDisbursementQueueBalances later subtracts
                                // the upfront interest from the queue's available balance.
                                loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO
                                {
                                    LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                                    CustomerAccountId = customerLoanAccountDTO.Id,
                                    Category = (int)LoanCaseDeductionCategory.InterestPaidUpFront,
                                    Description = "Interest Paid Upfront",
                                    Amount = chargedAmount
                                });
                            }
                        }
                    }

                    // Running total of principal, interest and carry-forward offsets across all
                    // attached loans. It is accumulated once per attached loan below.
                    var attachedLoansAToken = 0.0M;

                    //Deal With Attached Loans
                    if (attachedLoans != null && attachedLoans.Any())
                    {
                        // The offsetting-interest pass runs only if at least one attached loan's
                        // product charges interest for offsetting.
                        if (attachedLoans.Any(x => x.CustomerAccountTypeTargetProductLoanInterestChargeForOffsetting))
                        {
                            var offsettingJournals = new List<Journal>();

                            attachedLoans.ForEach(attachedLoanDTO =>
                            {
                                // Requires the same customer and the offsetting flag. Unlike the
                                // top-up loop above, the product does not have to match.
                                if (attachedLoanDTO.CustomerAccountCustomerId == loanDisbursementQueueDTO.LoanCaseCustomerId &&
                                    attachedLoanDTO.CustomerAccountTypeTargetProductLoanInterestChargeForOffsetting)
                                {
                                    // The account is reloaded and its balances refreshed here, so
                                    // the offset is worked out from current ledger balances, not
                                    // from balances stored on the attachment.
                                    var offsettingCustomerAccount = this._customerAccountAppService.FindCustomerAccountDTO(
                                        attachedLoanDTO.CustomerAccountId, serviceHeader);

                                    this._customerAccountAppService.FetchCustomerAccountsProductDescription(
                                        new List<CustomerAccountDTO> { offsettingCustomerAccount }, serviceHeader);

                                    this._customerAccountAppService.FetchCustomerAccountBalances(
                                        new List<CustomerAccountDTO> { offsettingCustomerAccount }, serviceHeader);

                                    var offsettingPrincipalAmount = 0.0M;

                                    // If the account's principal is owed, the offset is capped by
                                    // the attachment's own figures when it also shows principal
                                    // owed. Otherwise the whole account principal is used.
                                    if (offsettingCustomerAccount.PrincipalBalance * -1 > 0)
                                    {
                                        if (attachedLoanDTO.PrincipalBalance * -1 > 0)
                                        {
                                            if (attachedLoanDTO.LoanCaseLoanRegistrationPermitPartialOffsetting && attachedLoanDTO.PartialPrincipalOffset.HasValue)
                                            {
                                                offsettingPrincipalAmount =
                                                    Math.Min(offsettingCustomerAccount.PrincipalBalance * -1, attachedLoanDTO.PartialPrincipalOffset.Value);
                                            }
                                            else
                                            {
                                                offsettingPrincipalAmount =
                                                    Math.Min(offsettingCustomerAccount.PrincipalBalance * -1,
                                                        attachedLoanDTO.PrincipalBalance * -1);
                                            }
                                        }
                                        else
                                        {
                                            offsettingPrincipalAmount =
                                                offsettingCustomerAccount.PrincipalBalance * -1;
                                        }
                                    }

                                    // Annual offsetting percentage turned into a per-period rate.
                                    // For example, 12 percent with 12 payments a year gives 0.12 /
                                    // 12 = 0.01, so a 50,000 principal offset is charged 500 after
                                    // rounding.
                                    var offsettingInterestRate =
                                        (offsettingCustomerAccount.CustomerAccountTypeTargetProductLoanInterestOffsettingPercentageRate / 100) /
                                        offsettingCustomerAccount.CustomerAccountTypeTargetProductLoanRegistrationPaymentFrequencyPerYear;

                                    var offsettingInterestAmount = offsettingPrincipalAmount * Convert.ToDecimal(offsettingInterestRate);

                                    offsettingInterestAmount = offsettingInterestAmount.ApplyRounding(offsettingCustomerAccount.CustomerAccountTypeTargetProductRoundingType);

                                    // These journals pass null as the first argument and use type
                                    // AccountScheduledPrincipalLoan, so they are not attached to
                                    // the disbursement journal.
                                    Journal offsettingJournal =
                                        JournalFactory.CreateJournal(null, postingPeriodDTO.Id,
                                            loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, offsettingInterestAmount,
                                            "Offsetting Interest Charged", secondaryDescription, reference,
                                            moduleNavigationItemCode, (int)JournalType.AccountScheduledPrincipalLoan, null, serviceHeader);
                                    this._journalEntryPostingService.PerformDoubleEntry(offsettingJournal,
                                        offsettingCustomerAccount.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId,
                                        offsettingCustomerAccount.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId,
                                        offsettingCustomerAccount,
                                        0);
                                    offsettingJournals.Add(offsettingJournal);
                                }
                            });

                            if (offsettingJournals.Any())
                            {
                                // Offsetting journals are saved in their own BulkSave call with an
                                // empty callback, before the second pass starts and separately
                                // from the main save at the end.
                                this._journalEntryPostingService.BulkSave(serviceHeader, cb => { }, offsettingJournals);
                            }
                        }
                        
                        // Second pass: for every attached loan of the same customer, whatever its
                        // product or offsetting flag, the penalty, interest, principal and
                        // carry-forward amounts are worked out from refreshed balances and cleared
                        // against the payout.
                        attachedLoans.ForEach(attachedLoanDTO =>
                        {
                            if (attachedLoanDTO.CustomerAccountCustomerId == loanDisbursementQueueDTO.LoanCaseCustomerId)
                            {
                                var attachedLoanCustomerAccount = this._customerAccountAppService.FindCustomerAccountDTO(
                                    attachedLoanDTO.CustomerAccountId, serviceHeader);

                                this._customerAccountAppService.FetchCustomerAccountsProductDescription(
                                    new List<CustomerAccountDTO> {attachedLoanCustomerAccount}, serviceHeader);

                                this._customerAccountAppService.FetchCustomerAccountBalances(
                                    new List<CustomerAccountDTO> { attachedLoanCustomerAccount }, serviceHeader);

                                var attachedLoanPenaltyOffsetAmount = 0.0M;

                                // Only a negative penalty balance is offset, and always in full.
                                if (attachedLoanCustomerAccount.PenaltyBalance*-1 > 0)
                                {
                                    attachedLoanPenaltyOffsetAmount =
                                        attachedLoanCustomerAccount.PenaltyBalance*-1;
                                }

                                var attachedLoanPrincipalOffsetAmount = 0.0M;

                                // Uses the same rules as the offsetting pass: capped by the
                                // partial amount, or by the attachment's own principal when it
                                // shows principal owed; otherwise the account's whole principal.
                                if (attachedLoanCustomerAccount.PrincipalBalance*-1 > 0)
                                {
                                    switch (attachedLoanDTO.PrincipalBalance*-1 > 0)
                                    {
                                        case true:
                                            if (attachedLoanDTO.LoanCaseLoanRegistrationPermitPartialOffsetting)
                                            {
                                                if (attachedLoanDTO.PartialPrincipalOffset.HasValue)
                                                {
                                                    attachedLoanPrincipalOffsetAmount =
                                                        Math.Min(attachedLoanCustomerAccount.PrincipalBalance*-1, attachedLoanDTO.PartialPrincipalOffset.Value);
                                                }
                                                else
                                                {
                                                    attachedLoanPrincipalOffsetAmount =
                                                        Math.Min(attachedLoanCustomerAccount.PrincipalBalance*-1,
                                                            attachedLoanDTO.PrincipalBalance*-1);
                                                }
                                            }
                                            else
                                            {
                                                attachedLoanPrincipalOffsetAmount =
                                                    Math.Min(attachedLoanCustomerAccount.PrincipalBalance*-1,
                                                        attachedLoanDTO.PrincipalBalance*-1);
                                            }
                                            break;
                                        // The attachment shows no principal owed, so the account's
                                        // full outstanding principal is cleared.
                                        default:
                                            attachedLoanPrincipalOffsetAmount =
                                                attachedLoanCustomerAccount.PrincipalBalance*-1;
                                            break;
                                    }
                                }

                                var attachedLoanInterestOffsetAmount = 0.0M;

                                // Interest owed on the account is offset in full when the product
                                // charges interest for offsetting. Otherwise it is capped by the
                                // partial interest offset or by the attachment's interest balance,
                                // using the same pattern as principal.
                                if (attachedLoanCustomerAccount.InterestBalance*-1 > 0)
                                {
                                    if (attachedLoanDTO.CustomerAccountTypeTargetProductLoanInterestChargeForOffsetting)
                                    {
                                        attachedLoanInterestOffsetAmount =
                                            attachedLoanCustomerAccount.InterestBalance* -1;
                                    }
                                    else
                                    {
                                        switch (attachedLoanDTO.InterestBalance * -1 > 0)
                                        {
                                            case true:
                                                if (attachedLoanDTO.LoanCaseLoanRegistrationPermitPartialOffsetting)
                                                {
                                                    if (attachedLoanDTO.PartialInterestOffset.HasValue)
                                                    {
                                                        attachedLoanInterestOffsetAmount =
                                                            Math.Min(attachedLoanCustomerAccount.InterestBalance * -1,
                                                                attachedLoanDTO.PartialInterestOffset.Value);
                                                    }
                                                    else
                                                    {
                                                        attachedLoanInterestOffsetAmount =
                                                            Math.Min(attachedLoanCustomerAccount.InterestBalance * -1, 
                                                                attachedLoanDTO.InterestBalance * -1);
                                                    }
                                                }
                                                else
                                                {
                                                    attachedLoanInterestOffsetAmount =
                                                        Math.Min(attachedLoanCustomerAccount.InterestBalance * -1,
                                                            attachedLoanDTO.InterestBalance * -1);
                                                }
                                                break;
                                            default:
                                                attachedLoanInterestOffsetAmount =
                                                    attachedLoanCustomerAccount.InterestBalance * -1;
                                                break;
                                        }
                                    }
                                }

                                var attachedLoanCarryForwardOffsetAmount = 0.0M;

                                // The carry-forward offset is the smaller of the account's and the
                                // attachment's owed carry-forwards, or the account's full amount
                                // when the attachment shows none. It feeds only the clearance-fee
                                // base and the running total; no journal clears it here.
                                if (attachedLoanCustomerAccount.CarryForwardsBalance * -1 > 0)
                                {
                                    if (attachedLoanDTO.CarryForwardsBalance * -1 > 0)
                                    {
                                        attachedLoanCarryForwardOffsetAmount =
                                            Math.Min(attachedLoanCustomerAccount.CarryForwardsBalance * -1,
                                                attachedLoanDTO.CarryForwardsBalance * -1);
                                    }
                                    else
                                    {
                                        attachedLoanCarryForwardOffsetAmount =
                                            attachedLoanCustomerAccount.CarryForwardsBalance * -1;
                                    }
                                }

                                #region Offset Penalties

                                // A penalty journal is posted only when the product has a
                                // non-empty penalty receivable chart account. The penalty
                                // deduction row below is added either way.
                                if (attachedLoanCustomerAccount.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId != null && attachedLoanCustomerAccount.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value != Guid.Empty)
                                {
                                    Journal offsetTransferJournalPenalties =
                                        JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                            loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, attachedLoanPenaltyOffsetAmount,
                                            string.Format("Offsetable Penalty Clearance - {0}", attachedLoanDTO.CustomerAccountTypeTargetProductDescription), secondaryDescription, reference,
                                            moduleNavigationItemCode, (int)JournalType.AccountScheduledPrincipalLoan, null, serviceHeader);
                                    this._journalEntryPostingService.PerformDoubleEntry(offsetTransferJournalPenalties,
                                        attachedLoanDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value,
                                        loanDisbursementQueueDTO.ChartOfAccountId,
                                        attachedLoanCustomerAccount,
                                        attachedLoanCustomerAccount);
                                    journals.Add(offsetTransferJournalPenalties);
                                }

                                #endregion

                                #region Offset Interest

                                // Interest clearance takes two journals: receivable against the
                                // queue's chart account, then received against charged on the
                                // attached product. Both carry the interest offset amount.
                                Journal offsetTransferJournalChargedInterest =
                                    JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                        loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, attachedLoanInterestOffsetAmount,
                                        string.Format("Offsetable Interest Clearance - {0}", attachedLoanDTO.CustomerAccountTypeTargetProductDescription), secondaryDescription, reference,
                                        moduleNavigationItemCode, (int)JournalType.AccountScheduledPrincipalLoan, null, serviceHeader);
                                this._journalEntryPostingService.PerformDoubleEntry(offsetTransferJournalChargedInterest,
                                    attachedLoanDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId,
                                    loanDisbursementQueueDTO.ChartOfAccountId,
                                    attachedLoanCustomerAccount,
                                    attachedLoanCustomerAccount);
                                journals.Add(offsetTransferJournalChargedInterest);

                                Journal offsetTransferJournalReceivedInterest =
                                    JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                        loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, attachedLoanInterestOffsetAmount,
                                        string.Format("Offsetable Interest Clearance - {0}", attachedLoanDTO.CustomerAccountTypeTargetProductDescription), secondaryDescription, reference,
                                        moduleNavigationItemCode, (int)JournalType.AccountScheduledPrincipalLoan, null, serviceHeader);
                                this._journalEntryPostingService.PerformDoubleEntry(offsetTransferJournalReceivedInterest,
                                    attachedLoanDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId,
                                    attachedLoanDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId,
                                    attachedLoanCustomerAccount,
                                    1);
                                journals.Add(offsetTransferJournalReceivedInterest);

                                #endregion

                                #region Offset Principal

                                // Clears the principal offset between the attached product's chart
                                // account and the queue's chart account, so it comes out of the
                                // money disbursed.
                                Journal offsetTransferJournalPrincipal =
                                            JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                                loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, attachedLoanPrincipalOffsetAmount,
                                                string.Format("Offsetable Principal Clearance - {0}", attachedLoanDTO.CustomerAccountTypeTargetProductDescription), secondaryDescription, reference,
                                                moduleNavigationItemCode, (int)JournalType.AccountScheduledPrincipalLoan, null, serviceHeader);
                                this._journalEntryPostingService.PerformDoubleEntry(offsetTransferJournalPrincipal,
                                    attachedLoanDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                    loanDisbursementQueueDTO.ChartOfAccountId,
                                    attachedLoanCustomerAccount,
                                    attachedLoanCustomerAccount);
                                journals.Add(offsetTransferJournalPrincipal);

                                #endregion

                                #region Offset Clearance Fees

                                // Three deduction rows are added for every same-customer attached
                                // loan, penalty, interest and principal, even when an amount is 0.
                                // They are all tied to the attached loan's customer account.
                                loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO
                                {
                                    LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                                    CustomerAccountId = attachedLoanDTO.CustomerAccountId,
                                    Category = (int)LoanCaseDeductionCategory.AttachedPenalties,
                                    Description = "Offsetable Penalty Clearance - " + attachedLoanDTO.CustomerAccountTypeTargetProductDescription,
                                    Amount = attachedLoanPenaltyOffsetAmount
                                });

                                loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO
                                {
                                    LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                                    CustomerAccountId = attachedLoanDTO.CustomerAccountId,
                                    Category = (int)LoanCaseDeductionCategory.AttachedInterest,
                                    Description = "Offsetable Interest Clearance - " + attachedLoanDTO.CustomerAccountTypeTargetProductDescription,
                                    Amount = attachedLoanInterestOffsetAmount
                                });

                                loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO
                                {
                                    LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                                    CustomerAccountId = attachedLoanDTO.CustomerAccountId,
                                    Category = (int)LoanCaseDeductionCategory.AttachedPrincipal,
                                    Description = "Offsetable Principal Clearance - " + attachedLoanDTO.CustomerAccountTypeTargetProductDescription,
                                    Amount = attachedLoanPrincipalOffsetAmount
                                });

                                // Clearance fees apply only when the attached loan's product is
                                // set to charge them.
                                if (attachedLoanDTO.CustomerAccountTypeTargetProductChargeClearanceFee)
                                {
                                    // The plain administration fee becomes the top-up
                                    // administration fee when the attached loan is on the same
                                    // product as the new loan and anything was actually offset.
                                    // For example, with principal 40,000, interest 0 and
                                    // carry-forward 0, the sum is 40,000, which is greater than 0.
                                    var loanProductKnownChargeType = (int)KnownChargeType.AttachedLoanProductAdministrationFee;

                                    if (attachedLoanDTO.CustomerAccountCustomerAccountTypeTargetProductId == customerLoanAccountDTO.CustomerAccountTypeTargetProductId)
                                    {
                                        if((attachedLoanPrincipalOffsetAmount + attachedLoanInterestOffsetAmount + attachedLoanCarryForwardOffsetAmount) > 0.0M)
                                        {
                                            loanProductKnownChargeType = (int)KnownChargeType.AttachedLoanProductTopAdministrationFee;
                                        }
                                    }

                                    // Tariffs are taken from the new loan's product when the
                                    // attached product applies principal-loan clearance fees and
                                    // the new loan is in Section1. Otherwise they come from the
                                    // attached loan's product. The total offset and the principal
                                    // offset are passed as bases.
                                    this._commissionAppService.ComputeTariffsByLoanProduct(
                                        attachedLoanDTO.CustomerAccountTypeTargetProductApplyPrincipalLoanClearanceFees &&
                                        loanDisbursementQueueDTO.LoanCaseLoanRegistrationLoanProductSection.In(new[] { (int)PrincipalLoanSection.Section1 })
                                        ? loanDisbursementQueueDTO.LoanCaseLoanProductId
                                        : attachedLoanDTO.CustomerAccountCustomerAccountTypeTargetProductId,
                                        loanProductKnownChargeType,
                                        (attachedLoanPrincipalOffsetAmount + attachedLoanInterestOffsetAmount + attachedLoanCarryForwardOffsetAmount), attachedLoanPrincipalOffsetAmount,
                                        loanDisbursementQueueDTO.LoanCaseApprovedAmount, loanDisbursementQueueDTO.ChartOfAccountId,
                                        loanDisbursementQueueDTO.ChartOfAccountAccountCode, loanDisbursementQueueDTO.ChartOfAccountAccountName, serviceHeader, true)
                                        .ForEach(tariff =>
                                        {
                                            var journal = JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                                loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, tariff.Amount, 
                                                tariff.Description + " - " + attachedLoanDTO.CustomerAccountTypeTargetProductDescription, secondaryDescription, reference,
                                                moduleNavigationItemCode, (int)JournalType.AccountScheduledPrincipalLoan, null, serviceHeader, (byte)tariff.Type);
                                            this._journalEntryPostingService.PerformDoubleEntry(journal, tariff.CreditGLAccountId, tariff.DebitGLAccountId,
                                                customerLoanAccountDTO, customerLoanAccountDTO);
                                            journals.Add(journal);
                                            // The deduction category follows the fee type chosen
                                            // above: AttachedTariffs for the plain fee,
                                            // AttachedTopTariffs for the top-up fee.
                                            loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO
                                            {
                                                LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                                                CustomerAccountId = attachedLoanDTO.CustomerAccountId,
                                                Category = loanProductKnownChargeType == (int)KnownChargeType.AttachedLoanProductAdministrationFee ? (int)LoanCaseDeductionCategory.AttachedTariffs : (int)LoanCaseDeductionCategory.AttachedTopTariffs,
                                                Description = tariff.Description + " - " + attachedLoanDTO.CustomerAccountTypeTargetProductDescription,
                                                Amount = tariff.Amount
                                            });
                                        });
                                }

                                attachedLoansAToken += attachedLoanPrincipalOffsetAmount + attachedLoanInterestOffsetAmount + attachedLoanCarryForwardOffsetAmount;
                                    
                                #endregion
                            }
                        });
                    }

                    //Deal With Deductibles

                    var loanProductDeductibles = this._loanProductAppService.FindLoanProductDeductibles(
                        loanDisbursementQueueDTO.LoanCaseLoanProductId, serviceHeader);

                    // Deductibles are product-level charges, taken from the payout into one of the
                    // customer's accounts or into a fee income account.
                    if (loanProductDeductibles.IsNotNull() && loanProductDeductibles.Any())
                    {
                        this._loanProductAppService.FetchLoanProductDeductiblesProductDescription(
                            loanProductDeductibles, serviceHeader);

                        // Grouped by target product, so at most one deductible per target product
                        // applies, the first whose range fits.
                        var loanProductDeductibleGroups = loanProductDeductibles.GroupBy(x => x.TargetProductId);
                        // Starts from everything already deducted in this posting: tariffs,
                        // upfront interest and attached-loan clearances.
                        var totalLoanDeductions = loanCaseDeductionDTOs.Sum(x => x.Amount);
                        // The base for deductibles is the top-up amount when the product computes
                        // them on top-ups and a top-up exists. Otherwise it is the approved
                        // amount.
                        var availableBalanceForDeductibles =
                            loanDisbursementQueueDTO.LoanCaseLoanProductComputeDeductibleChargeOnTopUp &&
                            topLoanAmount > 0.0M
                                ? topLoanAmount
                                : loanDisbursementQueueDTO.LoanCaseApprovedAmount;

                        // With the RecomputedTopUpBalance basis, deductions so far come off the
                        // base before any deductible is computed. For example, 100,000 approved
                        // with 30,000 already deducted leaves 70,000.
                        if (loanDisbursementQueueDTO.LoanCaseLoanProductDeductiblesBasisValue.In(new[] {(int) LoanDeductibleBasisValue.RecomputedTopUpBalance}))
                        {
                            availableBalanceForDeductibles -= totalLoanDeductions;
                        }

                        foreach (var loanProductDeductibleGroup in loanProductDeductibleGroups)
                        {
                            // Picks the first deductible in the group whose inclusive range
                            // contains the approved amount. When ranges touch, for example
                            // 0–50,000 and 50,000–100,000 with 50,000 approved, the first in group
                            // order wins.
                            var loanProductDeductibleDTO = loanProductDeductibleGroup.Where(x => loanDisbursementQueueDTO.LoanCaseApprovedAmount >= x.RangeLowerLimit && loanDisbursementQueueDTO.LoanCaseApprovedAmount <= x.RangeUpperLimit).FirstOrDefault();

                            if (loanProductDeductibleDTO != null)
                            {
                                // Only Account and FeeIncome deductibles are handled. Any other
                                // type is skipped.
                                switch ((LoanDeductibleProduct)loanProductDeductibleDTO.Type)
                                {
                                    case LoanDeductibleProduct.Account:
                                        CustomerAccountDTO deductibleCustomerAccountDTO = null;

                                        // The first existing account of the customer on the
                                        // deductible's target product receives the money. If none
                                        // exists, an account is opened below.
                                        List<CustomerAccountDTO> customerAccounts =
                                            this._sqlCommandAppService.FindCustomerAccountsByTargetProductIdAndCustomerId(loanProductDeductibleDTO.TargetProductId,
                                                loanDisbursementQueueDTO.LoanCaseCustomerId, serviceHeader);

                                        if (customerAccounts != null && customerAccounts.Any())
                                        {
                                            this._customerAccountAppService.FetchCustomerAccountsProductDescription(
                                                customerAccounts, serviceHeader);

                                            deductibleCustomerAccountDTO = customerAccounts.FirstOrDefault();
                                        }
                                        else
                                        {
                                            // Opens a Current account on the deductible's target
                                            // product for this customer.
                                            var dto = new CustomerAccountDTO
                                            {
                                                BranchId = loanDisbursementQueueDTO.LoanCaseBranchId,
                                                CustomerId = loanDisbursementQueueDTO.LoanCaseCustomerId,
                                                CustomerAccountTypeProductCode = loanProductDeductibleDTO.Type == (int)LoanDeductibleProduct.Savings ? (int)CustomerAccountTypeProduct.Saving : (int)CustomerAccountTypeProduct.Investment,
                                                CustomerAccountTypeTargetProductId = loanProductDeductibleDTO.TargetProductId,
                                                CustomerAccountTypeTargetProductCode = loanProductDeductibleDTO.TargetProductCode,
                                                Status = (int)AccountStatus.Current
                                            };

                                            dto = this._customerAccountAppService.AddNewCustomerAccount(dto, serviceHeader);

                                            if (dto.IsNotNull())
                                            {
                                                deductibleCustomerAccountDTO = dto;
                                                this._customerAccountAppService.FetchCustomerAccountsProductDescription(
                                                    new List<CustomerAccountDTO> {deductibleCustomerAccountDTO}, serviceHeader);
                                            }
                                        }

                                        // If no account could be found or created, this deductible
                                        // is skipped.
                                        if (deductibleCustomerAccountDTO.IsNotNull())
                                        {
                                            var deductibleChargeAmount = 0.0M;

                                            switch ((ChargeType) loanProductDeductibleDTO.ChargeType)
                                            {
                                                // Percentage of the base, rounded to 4 places away
                                                // from zero. For example, 2.5 percent of 100,000
                                                // gives 2,500.0000.
                                                case ChargeType.Percentage:
                                                    deductibleChargeAmount =
                                                        Math.Round(
                                                            Convert.ToDecimal(loanProductDeductibleDTO.ChargePercentage *
                                                                              Convert.ToDouble(
                                                                                  availableBalanceForDeductibles)/(100)), 4,
                                                            MidpointRounding.AwayFromZero);
                                                    break;
                                                case ChargeType.FixedAmount:
                                                    // A fixed charge never exceeds the base. For
                                                    // example, a fixed 5,000 on a 3,000 base gives
                                                    // 3,000.
                                                    deductibleChargeAmount = Math.Min(loanProductDeductibleDTO.ChargeFixedAmount,
                                                        availableBalanceForDeductibles);
                                                    break;
                                            }

                                            // Continues only for a positive charge. Multiplying by
                                            // −1 and testing below zero is the same as testing
                                            // above zero.
                                            if (deductibleChargeAmount * -1 < 0.0M)
                                            {
                                                if (loanProductDeductibleDTO.Type == (int) LoanDeductibleProduct.Account)
                                                {
                                                    this._customerAccountAppService.FetchCustomerAccountsProductDescription(
                                                            new List<CustomerAccountDTO> { deductibleCustomerAccountDTO }, serviceHeader);
                                                    // Balances are refreshed so the maximum-balance caps
                                                    // below use the current book balance.
                                                    this._customerAccountAppService.FetchCustomerAccountBalances(
                                                        new List<CustomerAccountDTO> { deductibleCustomerAccountDTO }, serviceHeader);

                                                    // When the account has a positive balance and a
                                                    // positive maximum, the charge is cut so the account
                                                    // does not exceed its maximum. For example, book
                                                    // 95,000, maximum 100,000 and charge 10,000 give a
                                                    // charge of 5,000.
                                                    if (
                                                        deductibleCustomerAccountDTO.BookBalance*-1 < 0.0M &&
                                                        deductibleCustomerAccountDTO.CustomerAccountTypeTargetProductMaximumBalance > 0.0M && (deductibleCustomerAccountDTO.BookBalance + deductibleChargeAmount)
                                                        >
                                                        deductibleCustomerAccountDTO.
                                                            CustomerAccountTypeTargetProductMaximumBalance)
                                                    {
                                                        deductibleChargeAmount = Math.Min(deductibleChargeAmount,
                                                            deductibleCustomerAccountDTO.
                                                                CustomerAccountTypeTargetProductMaximumBalance -
                                                            deductibleCustomerAccountDTO.BookBalance);
                                                    }

                                                    // With net-off enabled on the loan product, a
                                                    // positive balance below the maximum also caps the
                                                    // charge at the remaining room.
                                                    if (
                                                        deductibleCustomerAccountDTO.BookBalance*-1 < 0.0M &&
                                                        loanDisbursementQueueDTO.LoanCaseLoanProductNetOffDeductibleInvestmentBalance &&
                                                        (deductibleCustomerAccountDTO.BookBalance <
                                                         deductibleCustomerAccountDTO.CustomerAccountTypeTargetProductMaximumBalance))
                                                    {
                                                        deductibleChargeAmount = Math.Min(deductibleChargeAmount,
                                                            deductibleCustomerAccountDTO.
                                                                CustomerAccountTypeTargetProductMaximumBalance -
                                                            deductibleCustomerAccountDTO.BookBalance);
                                                    }
                                                }

                                                // Capping can bring the charge to 0 or below, for
                                                // example when the balance already equals the
                                                // maximum. The break then leaves the switch without
                                                // posting this deductible.
                                                if (deductibleChargeAmount * -1 >= 0.0M)
                                                {
                                                    break;
                                                }

                                                // The charge is added to the running total. If that
                                                // total would exceed the base, the charge is backed
                                                // out and re-added capped at the base, or at 0 when
                                                // the base is negative. The cap is the whole base,
                                                // not what remains after earlier deductions. For
                                                // example, base 1,000, earlier total 900 and charge
                                                // 200 keep the charge at 200.
                                                totalLoanDeductions += deductibleChargeAmount;

                                                if ((availableBalanceForDeductibles - totalLoanDeductions) < 0.0M)
                                                {
                                                    totalLoanDeductions -= deductibleChargeAmount;

                                                    var ringFencedAmount = ((availableBalanceForDeductibles * -1) > 0.0M)
                                                        ? 0.0M
                                                        : availableBalanceForDeductibles;

                                                    deductibleChargeAmount = Math.Min(deductibleChargeAmount,
                                                        ringFencedAmount);

                                                    totalLoanDeductions += deductibleChargeAmount;
                                                }

                                                // A child journal moves the deductible between the
                                                // target product's chart account and the queue's
                                                // chart account, with the deductible account on both
                                                // customer sides.
                                                Journal journal =
                                                    JournalFactory.CreateJournal(disbursementJournal.Id,
                                                        postingPeriodDTO.Id,
                                                        loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, deductibleChargeAmount,
                                                        loanProductDeductibleDTO.Description, secondaryDescription,
                                                        reference,
                                                        moduleNavigationItemCode,
                                                        (int) JournalType.AccountFinancial, null, serviceHeader);
                                                this._journalEntryPostingService.PerformDoubleEntry(journal,
                                                    deductibleCustomerAccountDTO
                                                        .CustomerAccountTypeTargetProductChartOfAccountId,
                                                    loanDisbursementQueueDTO.ChartOfAccountId,
                                                    deductibleCustomerAccountDTO, deductibleCustomerAccountDTO);

                                                journals.Add(journal);

                                                // With the RecomputedTopUpBalance basis, the base
                                                // shrinks by each posted deductible, so later
                                                // percentage deductibles are computed on the smaller
                                                // remainder.
                                                if (loanDisbursementQueueDTO.LoanCaseLoanProductDeductiblesBasisValue.In(
                                                    new[] {(int) LoanDeductibleBasisValue.RecomputedTopUpBalance}))
                                                {
                                                    availableBalanceForDeductibles -= deductibleChargeAmount;
                                                }

                                                loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO
                                                {
                                                    LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                                                    CustomerAccountId = deductibleCustomerAccountDTO.Id,
                                                    Category = (int)LoanCaseDeductionCategory.DeductibleAccount,
                                                    Description = loanProductDeductibleDTO.Description,
                                                    Amount = deductibleChargeAmount
                                                });

                                                // When the registration charges a deductibles fee,
                                                // deductibles-fee tariffs are computed with the
                                                // posted deductible amount as every base.
                                                if (loanDisbursementQueueDTO.LoanCaseLoanRegistrationChargeDeductiblesFee)
                                                {
                                                    this._commissionAppService.ComputeTariffsByLoanProduct(
                                                        loanDisbursementQueueDTO.LoanCaseLoanProductId,
                                                        (int) KnownChargeType.LoanProductDeductiblesFee,
                                                        deductibleChargeAmount,
                                                        deductibleChargeAmount,
                                                        deductibleChargeAmount,
                                                        loanDisbursementQueueDTO.ChartOfAccountId,
                                                        loanDisbursementQueueDTO.ChartOfAccountAccountCode,
                                                        loanDisbursementQueueDTO.ChartOfAccountAccountName,
                                                        serviceHeader,
                                                        true)
                                                        .ForEach(tariff =>
                                                        {
                                                            // Applies the same backing-out and capping against
                                                            // the base as the deductible itself, but only to
                                                            // this tariff's amount.
                                                            var tariffAmount = tariff.Amount;

                                                            totalLoanDeductions += tariffAmount;

                                                            if ((availableBalanceForDeductibles - totalLoanDeductions) < 0.0M)
                                                            {
                                                                totalLoanDeductions -= tariffAmount;

                                                                var ringFencedTariffAmount = ((availableBalanceForDeductibles * -1) > 0.0M)
                                                                    ? 0.0M
                                                                    : availableBalanceForDeductibles;

                                                                tariffAmount = Math.Min(tariffAmount, ringFencedTariffAmount);

                                                                totalLoanDeductions += tariffAmount;
                                                            }

                                                            // This journal takes its branch from the loan
                                                            // account, not from the loan case as the other
                                                            // journals do.
                                                            var tariffJournal = JournalFactory.CreateJournal(disbursementJournal.Id,
                                                                postingPeriodDTO.Id,
                                                                customerLoanAccountDTO.BranchId, loanDisbursementQueueDTO.LoanCaseId, tariffAmount,
                                                                tariff.Description + " - " + loanDisbursementQueueDTO.LoanCaseLoanProductDescription, secondaryDescription, reference,
                                                                moduleNavigationItemCode,
                                                                (int) JournalType.AccountFinancial, null, serviceHeader, (byte) tariff.Type);
                                                            this._journalEntryPostingService.PerformDoubleEntry(tariffJournal,
                                                                tariff.CreditGLAccountId,
                                                                tariff.DebitGLAccountId,
                                                                customerLoanAccountDTO,
                                                                customerLoanAccountDTO);
                                                            journals.Add(tariffJournal);

                                                            // Unlike deductibles, a tariff always reduces the
                                                            // base, whatever the deductibles basis.
                                                            availableBalanceForDeductibles -= tariffAmount;

                                                            loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO
                                                            {
                                                                LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                                                                CustomerAccountId = deductibleCustomerAccountDTO.Id,
                                                                Category = (int) LoanCaseDeductionCategory.Tariffs,
                                                                Description =
                                                                    tariff.Description + " - " + loanDisbursementQueueDTO.LoanCaseLoanProductDescription,
                                                                Amount = tariffAmount
                                                            });
                                                        });
                                                }
                                            }
                                        }

                                        break;
                                    // Fee income deductibles are computed the same way but go
                                    // straight to the deductible's own chart account, with no
                                    // customer account involved.
                                    case LoanDeductibleProduct.FeeIncome:
                                        var deductibleChargedAmount = 0.0M;

                                        switch ((ChargeType) loanProductDeductibleDTO.ChargeType)
                                        {
                                            case ChargeType.Percentage:
                                                deductibleChargedAmount =
                                                    Math.Round(
                                                        Convert.ToDecimal(loanProductDeductibleDTO.ChargePercentage *
                                                                          Convert.ToDouble(
                                                                              availableBalanceForDeductibles)/(100)), 4,
                                                        MidpointRounding.AwayFromZero);
                                                break;
                                            case ChargeType.FixedAmount:
                                                deductibleChargedAmount = Math.Min(loanProductDeductibleDTO.ChargeFixedAmount,
                                                    availableBalanceForDeductibles);
                                                break;
                                        }

                                        // Only a positive amount is posted. Zero or negative
                                        // results post nothing for this deductible.
                                        if (deductibleChargedAmount * -1 < 0.0M)
                                        {
                                            totalLoanDeductions += deductibleChargedAmount;

                                            if ((availableBalanceForDeductibles - totalLoanDeductions) < 0.0M)
                                            {
                                                totalLoanDeductions -= deductibleChargedAmount;

                                                var ringFencedAmount = ((availableBalanceForDeductibles * -1) > 0.0M)
                                                    ? 0.0M
                                                    : availableBalanceForDeductibles;

                                                deductibleChargedAmount = Math.Min(deductibleChargedAmount,
                                                    ringFencedAmount);

                                                totalLoanDeductions += deductibleChargedAmount;
                                            }

                                            Journal journal =
                                                JournalFactory.CreateJournal(disbursementJournal.Id,
                                                    postingPeriodDTO.Id,
                                                    loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, deductibleChargedAmount,
                                                    loanProductDeductibleDTO.Description, secondaryDescription,
                                                    reference,
                                                    moduleNavigationItemCode, (int) JournalType.AccountFinancial, null,
                                                    serviceHeader);
                                            // Only the two chart accounts are passed here, with no
                                            // customer account sides.
                                            this._journalEntryPostingService.PerformDoubleEntry(journal,
                                                loanProductDeductibleDTO.TargetProductChartOfAccountId,
                                                loanDisbursementQueueDTO.ChartOfAccountId);
                                            journals.Add(journal);

                                            if (loanDisbursementQueueDTO.LoanCaseLoanProductDeductiblesBasisValue.In(
                                                    new[] {(int) LoanDeductibleBasisValue.RecomputedTopUpBalance}))
                                            {
                                                availableBalanceForDeductibles -= deductibleChargedAmount;
                                            }

                                            // The deduction row carries no CustomerAccountId,
                                            // since no customer account takes this money.
                                            loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO
                                            {
                                                LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                                                Category = (int) LoanCaseDeductionCategory.DeductibleAccount,
                                                Description = loanProductDeductibleDTO.Description,
                                                Amount = deductibleChargedAmount
                                            });
                                        }

                                        break;
                                }
                            }
                        }
                    }

                    // Runs only for Periodic loans whose minimums ask for prorated interest to be
                    // capitalised. It charges interest for the rest of the current calendar month,
                    // counting today.
                    if (loanCaseMinimumsDTO != null && loanCaseMinimumsDTO.CapitalizeProratedInterest)
                    {
                        // Per-period rate from the annual percentage. For example, 12 percent with
                        // 12 payments a year gives 0.01, so 100,000 approved gives 1,000 interest
                        // for the period.
                        var loanInterestRate = (loanDisbursementQueueDTO.LoanCaseLoanInterestAnnualPercentageRate / 100)/
                                               loanDisbursementQueueDTO.LoanCaseLoanRegistrationPaymentFrequencyPerYear;

                        var interestAmount = Convert.ToDouble(loanDisbursementQueueDTO.LoanCaseApprovedAmount)
                                                   *loanInterestRate;

                        // Prorating uses today's date. For example, in a 30-day month on the 11th,
                        // (30 − 11 + 1) / 30 = 20/30, so 1,000 becomes about 666.67.
                        var daysInMonth = DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month);
                        var proratedInterest =
                            Convert.ToDecimal((((daysInMonth - DateTime.Today.Day) + 1)/(double) daysInMonth
                                                )* interestAmount);

                        // The charge journal uses type AccountInterestCharged, and its description
                        // names the current month from the Month enum.
                        Journal chargeJournal =
                                    JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                        loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, proratedInterest,
                                        "Interest Charged Upfront - " + EnumHelper.GetDescription((Month)DateTime.Today.Month) + " Prorated", secondaryDescription, reference,
                                        moduleNavigationItemCode, (int)JournalType.AccountInterestCharged, null, serviceHeader);
                        this._journalEntryPostingService.PerformDoubleEntry(chargeJournal,
                                    loanDisbursementQueueDTO.LoanCaseLoanProductInterestChargedChartOfAccountId,
                                    loanDisbursementQueueDTO.LoanCaseLoanProductInterestReceivableChartOfAccountId,
                                    customerLoanAccountDTO,
                                    customerLoanAccountDTO);
                        journals.Add(chargeJournal);

                        // When prorated interest is recovered upfront, it is settled from the
                        // payout and moved from charged to received, with an InterestPaidUpFront
                        // deduction, the same pattern as full upfront interest.
                        if (loanCaseMinimumsDTO.RecoverProratedInterestUpfront)
                        {
                            Journal receivalJournal =
                                Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                    loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, proratedInterest,
                                    "Interest Paid Upfront - " + EnumHelper.GetDescription((Month)DateTime.Today.Month) + " Prorated", secondaryDescription, reference,
                                    moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader);
                            this._journalEntryPostingService.PerformDoubleEntry(receivalJournal,
                                loanDisbursementQueueDTO.LoanCaseLoanProductInterestReceivableChartOfAccountId,
                                loanDisbursementQueueDTO.ChartOfAccountId,
                                customerLoanAccountDTO, customerLoanAccountDTO);
                            journals.Add(receivalJournal);

                            Journal recoveryJournal =
                                Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(disbursementJournal.Id, postingPeriodDTO.Id,
                                    loanDisbursementQueueDTO.LoanCaseBranchId, loanDisbursementQueueDTO.LoanCaseId, proratedInterest,
                                    "Interest Paid Upfront - " + EnumHelper.GetDescription((Month)DateTime.Today.Month) + " Prorated", secondaryDescription, reference,
                                    moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader);
                            this._journalEntryPostingService.PerformDoubleEntry(recoveryJournal,
                                loanDisbursementQueueDTO.LoanCaseLoanProductInterestReceivedChartOfAccountId,
                                loanDisbursementQueueDTO.LoanCaseLoanProductInterestChargedChartOfAccountId,
                                customerLoanAccountDTO, customerLoanAccountDTO);
                            journals.Add(recoveryJournal);

                            loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO
                            {
                                LoanCaseId = loanDisbursementQueueDTO.LoanCaseId,
                                CustomerAccountId = customerLoanAccountDTO.Id,
                                Category = (int)LoanCaseDeductionCategory.InterestPaidUpFront,
                                Description = "Interest Paid Upfront - " + EnumHelper.GetDescription((Month)DateTime.Today.Month) + " Prorated",
                                Amount = proratedInterest
                            });
                        }
                    }

                    // All gathered journals, the disbursement journal first, are saved in one
                    // BulkSave. Every follow-up write happens only in its callback and only if
                    // rows were saved.
                    if (journals.Any())
                    {
                        this._journalEntryPostingService.BulkSave(serviceHeader, cb =>
                        {
                            if (cb.RowCount > 0)
                            {
                                // Replaces the loan case's deductions with every amount collected
                                // in this posting. FetchLoanDisbursementQueueBalances later reads
                                // these.
                                this._loanCaseAppService.UpdateLoanCaseDeductions(loanDisbursementQueueDTO.LoanCaseId,
                                    loanCaseDeductionDTOs, serviceHeader);

                                // For microcredit loans, the customer's group membership gets its
                                // loan cycle raised by one after each successful disbursement.
                                if (loanDisbursementQueueDTO.LoanCaseLoanRegistrationMicrocredit)
                                {
                                    var microCreditGroupMemberDTO =
                                        this._microCreditGroupAppService.FindMicroCreditGroupMemberByCustomerId(
                                            loanDisbursementQueueDTO.LoanCaseCustomerId, serviceHeader);

                                    if (microCreditGroupMemberDTO != null)
                                    {
                                        // The pre-increment changes LoanCycle and the assignment
                                        // stores that same value, so the net effect is +1. For
                                        // example, 3 becomes 4.
                                        microCreditGroupMemberDTO.LoanCycle = ++microCreditGroupMemberDTO.LoanCycle;
                                        this._microCreditGroupAppService.UpdateMicroCreditGroupMember(microCreditGroupMemberDTO, serviceHeader);
                                    }
                                }

                                // Guid.Empty is passed when the loan case has no parent. The
                                // attached-loan refresh only runs when a parent case is found.
                                var topLoanCaseDTO = this._loanCaseAppService.FindLoanCase(loanDisbursementQueueDTO.LoanCaseParentId ?? Guid.Empty, serviceHeader);

                                if (topLoanCaseDTO != null)
                                {
                                    // Refreshes the new loan account's balances after the save, so
                                    // the parent's attachment records balances that include this
                                    // disbursement.
                                    this._customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> {customerLoanAccountDTO}, serviceHeader);

                                    List<AttachedLoanDTO> topLoanCaseAttachedLoans = new List<AttachedLoanDTO>();
                                    var loanAttachments =
                                        this._loanCaseAppService.FindAttachedLoansByLoanCaseId(
                                            topLoanCaseDTO.Id, true, serviceHeader);

                                    if (loanAttachments != null && loanAttachments.Any())
                                    {
                                        topLoanCaseAttachedLoans.AddRange(loanAttachments);
                                    }

                                    // If the parent already lists this loan account, its four
                                    // balances are overwritten in place. Otherwise a new
                                    // attachment is added, so the account never appears twice.
                                    if (topLoanCaseAttachedLoans.Any(x => x.CustomerAccountId == customerLoanAccountDTO.Id))
                                    {
                                        topLoanCaseAttachedLoans.ForEach(attachedLoan =>
                                        {
                                            if (attachedLoan.CustomerAccountId == customerLoanAccountDTO.Id)
                                            {
                                                attachedLoan.PrincipalBalance = customerLoanAccountDTO.PrincipalBalance;
                                                attachedLoan.InterestBalance = customerLoanAccountDTO.InterestBalance;
                                                attachedLoan.PenaltyBalance = customerLoanAccountDTO.PenaltyBalance;
                                                attachedLoan.CarryForwardsBalance = customerLoanAccountDTO.CarryForwardsBalance;
                                            }
                                        });
                                    }
                                    else
                                    {
                                        var dtc = new AttachedLoanDTO
                                        {
                                            LoanCaseId = topLoanCaseDTO.Id,
                                            CustomerAccountId = customerLoanAccountDTO.Id,
                                            PrincipalBalance = customerLoanAccountDTO.PrincipalBalance,
                                            InterestBalance = customerLoanAccountDTO.InterestBalance,
                                            PenaltyBalance = customerLoanAccountDTO.PenaltyBalance,
                                            CarryForwardsBalance = customerLoanAccountDTO.CarryForwardsBalance
                                        };

                                        topLoanCaseAttachedLoans.Add(dtc);
                                    }

                                    // The whole list, old entries plus the refreshed or added one,
                                    // is handed to UpdateAttachedLoans for the parent case.
                                    this._loanCaseAppService.UpdateAttachedLoans(topLoanCaseDTO.Id, topLoanCaseAttachedLoans, serviceHeader);
                                }

                                // Carry-forwards go through a separate BulkSave with an empty
                                // callback and no journals.
                                _journalEntryPostingService.BulkSave(serviceHeader, c => { }, null, customerAccountCarryForwards);
                                this._brokerService.ProcessLoanInstalmentAccountAlerts(DMLCommand.Delete, serviceHeader,
                                  new LoanCaseDTO { Id = loanDisbursementQueueDTO.LoanCaseId });
                            }

                            // result is set only here, inside the callback, to whether the main
                            // save wrote rows.
                            result = cb.RowCount > 0;
                        }, journals);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Pays part of a posted queue into a customer account, plus any commission tariffs. It
        /// returns false unless the queue, account and posting period exist and the amount does not
        /// exceed the queue's available balance.
        /// </summary>
        public bool TransferLoanDisbursementQueue(Guid loanDisbursementQueueId, Guid customerAccountId, decimal amount, 
            List<CommissionDTO> commissionDTOs, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;

            // An empty queue Id returns false with no lookups.
            if (loanDisbursementQueueId != Guid.Empty)
            {
                var loanDisbursementQueueDTO = this.FindLoanDisbursementQueue(loanDisbursementQueueId, serviceHeader);
                var customerAccountDTO = this._customerAccountAppService.FindCustomerAccountDTO(customerAccountId, serviceHeader);
                var postingPeriodDTO = this._postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);

                if (loanDisbursementQueueDTO.IsNotNull() && customerAccountDTO.IsNotNull() &&
                    postingPeriodDTO.IsNotNull())
                {
                    // Recomputes AvailableBalance from stored deductions and schedules. This only
                    // happens for Processed queues, so an unposted queue is compared with its
                    // projected value.
                    this.FetchLoanDisbursementQueueBalances(new List<LoanDisbursementQueueDTO> {loanDisbursementQueueDTO}, serviceHeader);

                    // Tariffs are not counted against the balance, only the amount. For example,
                    // with 58,000 available a request for 60,000 returns false and nothing is
                    // posted, while 58,000 is allowed.
                    if (amount <= loanDisbursementQueueDTO.AvailableBalance)
                    {
                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(
                            new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader);

                        var journals = new List<Journal>();
                        var loanDisbursementScheduleDTOs = new List<LoanDisbursementScheduleDTO>();

                        string primaryDescription = string.Format("{0}-Disbursement", loanDisbursementQueueDTO.LoanCaseLoanProductDescription);
                        string secondaryDescription = string.Format("{0}-{1}", loanDisbursementQueueDTO.Description, loanDisbursementQueueDTO.LoanCaseDocumentReferenceNumber);
                        string reference = string.Format("Queue#{0}", loanDisbursementQueueDTO.PaddedSerialNumber);

                        // The transfer journal passes null where posting journals pass the loan
                        // case Id, and moves the amount between the account's product chart
                        // account and the queue's chart account.
                        Journal transferJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id,
                            loanDisbursementQueueDTO.LoanCaseBranchId, null, amount, primaryDescription, secondaryDescription, reference,
                            moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader);
                        this._journalEntryPostingService.PerformDoubleEntry(transferJournal,
                            customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                            loanDisbursementQueueDTO.ChartOfAccountId,
                            customerAccountDTO, customerAccountDTO);

                        journals.Add(transferJournal);

                        // Commission tariffs on the transferred amount become child journals on
                        // the receiving account, each described with the tariff name and the
                        // primary description.
                        var tariffWrappers = this._commissionAppService.ComputeTariffsByCommissions(commissionDTOs, amount, customerAccountDTO, 
                            serviceHeader, true);

                        if (tariffWrappers.Any())
                        {
                            tariffWrappers.ForEach(tariff =>
                            {
                                Journal journal = JournalFactory.CreateJournal(transferJournal.Id,
                                    postingPeriodDTO.Id,
                                    loanDisbursementQueueDTO.LoanCaseBranchId, null, tariff.Amount, tariff.Description + " - " + primaryDescription, secondaryDescription,
                                    reference, moduleNavigationItemCode,
                                    (int)JournalType.AccountFinancial, null, serviceHeader);
                                this._journalEntryPostingService.PerformDoubleEntry(journal, tariff.CreditGLAccountId,
                                    tariff.DebitGLAccountId,
                                    customerAccountDTO,
                                    customerAccountDTO);

                                journals.Add(journal);
                            });
                        }

                        // The schedule row stores only the amount, not the tariffs. Its
                        // description joins primary, secondary and reference with slashes.
                        loanDisbursementScheduleDTOs.Add(new LoanDisbursementScheduleDTO
                        {
                            LoanDisbursementQueueId = loanDisbursementQueueDTO.Id,
                            Amount = amount,
                            Description = primaryDescription + "/" + secondaryDescription + "/" + reference
                        });

                        // The schedule row is written only after the journals are saved, so a
                        // failed save leaves the available balance unchanged.
                        this._journalEntryPostingService.BulkSave(serviceHeader, cb =>
                        {
                            if (cb.RowCount > 0)
                            {
                                this.UpdateDisbursementSchedules(loanDisbursementQueueDTO.Id,
                                    loanDisbursementScheduleDTOs, serviceHeader);
                            }

                            result = cb.RowCount > 0;
                        }, journals);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Pays part of a posted queue to a supplier for an asset finance order. The amount is the
        /// sum of the entries' TotalCost, and the order itself is created only after the journals
        /// save.
        /// </summary>
        public bool TransferLoanDisbursementQueue(Guid loanDisbursementQueueId, AssetFinanceOrderDTO assetFinanceOrderDTO, List<AssetFinanceOrderEntryDTO> assetFinanceOrderEntries,
            List<CommissionDTO> commissionDTOs, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;

            // The order DTO and its entry list must be non-null. An empty entry list passes this
            // check and gives an amount of 0.
            if (loanDisbursementQueueId != Guid.Empty && assetFinanceOrderDTO.IsNotNull() && assetFinanceOrderEntries.IsNotNull())
            {
                var loanDisbursementQueueDTO = this.FindLoanDisbursementQueue(loanDisbursementQueueId, serviceHeader);
                var supplierDTO = this._supplierAppService.FindSupplier(assetFinanceOrderDTO.SupplierId, serviceHeader);
                var postingPeriodDTO = this._postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);

                // The supplier needs a supplier-type chart account, since the journals below cast
                // it to Guid.
                if (loanDisbursementQueueDTO.IsNotNull() && supplierDTO.IsNotNull() && supplierDTO.SupplierTypeChartOfAccountId != null &&
                    postingPeriodDTO.IsNotNull())
                {
                    this.FetchLoanDisbursementQueueBalances(new List<LoanDisbursementQueueDTO> { loanDisbursementQueueDTO }, serviceHeader);

                    // For example, entries costing 20,000 and 15,000 give 35,000, which must not
                    // exceed the available balance.
                    var amount = assetFinanceOrderEntries.Sum(x => x.TotalCost);

                    if (amount <= loanDisbursementQueueDTO.AvailableBalance)
                    {
                        var journals = new List<Journal>();
                        var loanDisbursementScheduleDTOs = new List<LoanDisbursementScheduleDTO>();

                        string primaryDescription = string.Format("{0} {1}-Disbursement",
                            assetFinanceOrderDTO.Description, loanDisbursementQueueDTO.LoanCaseLoanProductDescription);
                        string secondaryDescription = string.Format("{0}-{1}", loanDisbursementQueueDTO.Description, loanDisbursementQueueDTO.LoanCaseDocumentReferenceNumber);
                        string reference = string.Format("Queue#{0}-{1}", loanDisbursementQueueDTO.PaddedSerialNumber, supplierDTO.Description);

                        Journal transferJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id,
                            loanDisbursementQueueDTO.LoanCaseBranchId, null, amount, primaryDescription, secondaryDescription, reference,
                            moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader);
                        // Supplier postings pass the Supplier customer type and the supplier's Id
                        // for both sides instead of a customer account.
                        this._journalEntryPostingService.PerformDoubleEntry(transferJournal, (Guid)supplierDTO.SupplierTypeChartOfAccountId,
                            loanDisbursementQueueDTO.ChartOfAccountId,
                            (int)ChartOfAccountCustomerType.Supplier, (int)ChartOfAccountCustomerType.Supplier, supplierDTO.Id, supplierDTO.Id);

                        journals.Add(transferJournal);

                        // Commission tariffs use the supplier-type chart account and its code and
                        // name as their basis.
                        var tariffWrappers = this._commissionAppService.ComputeTariffsByCommissions(commissionDTOs, amount,
                            (Guid)supplierDTO.SupplierTypeChartOfAccountId, supplierDTO.SupplierTypeChartOfAccountAccountCode, supplierDTO.SupplierTypeChartOfAccountAccountName,
                            serviceHeader, true);

                        if (tariffWrappers.Any())
                        {
                            tariffWrappers.ForEach(tariff =>
                            {
                                var journal = JournalFactory.CreateJournal(transferJournal.Id, postingPeriodDTO.Id,
                                    loanDisbursementQueueDTO.LoanCaseBranchId, null, tariff.Amount, tariff.Description + " - " + primaryDescription, secondaryDescription, reference,
                                    moduleNavigationItemCode, (int)JournalType.AccountFinancial, null, serviceHeader);
                                this._journalEntryPostingService.PerformDoubleEntry(journal, tariff.CreditGLAccountId,
                                    tariff.DebitGLAccountId,
                                    (int)ChartOfAccountCustomerType.Supplier, (int)ChartOfAccountCustomerType.Supplier, supplierDTO.Id, supplierDTO.Id);

                                journals.Add(journal);
                            });
                        }

                        loanDisbursementScheduleDTOs.Add(new LoanDisbursementScheduleDTO
                        {
                            LoanDisbursementQueueId = loanDisbursementQueueDTO.Id,
                            Amount = amount,
                            Description = primaryDescription + "/" + secondaryDescription + "/" + reference
                        });

                        // On a successful save, the schedule row and then the asset finance order
                        // with its entries are written, in that order.
                        this._journalEntryPostingService.BulkSave(serviceHeader, cb =>
                        {
                            if (cb.RowCount > 0)
                            {
                                this.UpdateDisbursementSchedules(loanDisbursementQueueDTO.Id,
                                    loanDisbursementScheduleDTOs, serviceHeader);

                                this._assetFinanceOrderAppService.AddNewAssetFinanceOrder(assetFinanceOrderDTO,
                                    assetFinanceOrderEntries, serviceHeader);
                            }

                            result = cb.RowCount > 0;
                        }, journals);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds one schedule row per DTO in a single scope and commits them with one SaveChanges.
        /// Returns false without opening a scope for a null or empty list.
        /// </summary>
        public bool UpdateDisbursementSchedules(Guid loanDisbursementQueueId, List<LoanDisbursementScheduleDTO> loanDisbursementScheduleDTOs, ServiceHeader serviceHeader)
        {
            var result = false;

            if (loanDisbursementScheduleDTOs.IsNotNull() && loanDisbursementScheduleDTOs.Any())
            {
                using (var dbContextScope = this._dbContextScopeFactory.Create())
                {
                    foreach (var loanDisbursementScheduleDTO in loanDisbursementScheduleDTOs)
                    {
                        var loanDisbursementSchedule =
                            LoanDisbursementScheduleFactory.CreateLoanDisbursementSchedule(
                                loanDisbursementQueueId, loanDisbursementScheduleDTO.Description,
                                loanDisbursementScheduleDTO.Amount, serviceHeader);

                        this._loanDisbursementScheduleRepository.Add(loanDisbursementSchedule, serviceHeader);
                    }

                    // True when any row was written. The rows are committed together in this one
                    // SaveChanges call.
                    result = dbContextScope.SaveChanges(serviceHeader) > 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null for an empty Id or when the loan case has no deductions, so callers must
        /// null-check instead of expecting an empty list.
        /// </summary>
        private List<LoanCaseDeductionDTO> FindLoanCaseDeductions(Guid loanCaseId, ServiceHeader serviceHeader)
        {
            if (loanCaseId == Guid.Empty)
                return null;

            using (this._dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = LoanCaseDeductionSpecifications.LoanCaseDeductionWithLoanCaseId(loanCaseId);
                var loanDisbursementSchedules = this._loanCaseDeductionRepository.AllMatching(criteria, serviceHeader);

                if (loanDisbursementSchedules.IsNotNull() && loanDisbursementSchedules.Any())
                {
                    return loanDisbursementSchedules.ProjectedAsCollection<LoanCaseDeductionDTO>();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Switches a queue from Active to Processed. It returns false for a null DTO, for a queue
        /// not found, and for a queue in any other status, which stops PostLoanDisbursementQueue
        /// from posting it again.
        /// </summary>
        private bool MarkLoanDisbursementQueuePosted(LoanDisbursementQueueDTO loanDisbursementQueueDTO, ServiceHeader serviceHeader)
        {
            var result = false;

            if (loanDisbursementQueueDTO.IsNull())
                return result;

            using (var dbContextScope = this._dbContextScopeFactory.Create())
            {
                // Re-reads the entity inside a write scope, so the status check uses the stored
                // status, not the DTO's.
                var loanDisbursementQueue = this._loanDisbursementQueueRepository.Get(loanDisbursementQueueDTO.Id, serviceHeader);

                if (loanDisbursementQueue.IsNotNull())
                {
                    if (loanDisbursementQueue.Status != (byte)EntityStatus.Active)
                        return result;

                    loanDisbursementQueue.Status = (byte)EntityStatus.Processed;
                    // Compared with >= 0, so the result is true whenever SaveChanges returns, even
                    // if it reports 0 rows.
                    result = dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return result;
        }
    }
}
