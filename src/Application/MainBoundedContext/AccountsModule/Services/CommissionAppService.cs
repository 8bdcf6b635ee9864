/*
 * Turns commissions into tariffs, which are the ledger lines that charge them. Each public method
 * gathers commission ids from one source: a DTO list, a loan product's commission links, or a link
 * table for a withdrawal settlement mode, refund type, disbursement mode, cheque book, emolument
 * type or debit type. It then passes those ids, the value and a multiplier to ComputeTariffs. The
 * customer-account overloads first resolve the debit GL account from the account's product,
 * filling product fields when they are missing. They then fall into the overload that takes an
 * explicit debit account, which loads each commission with its splits and builds one tariff per
 * split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Data.MainBoundedContext.UnitOfWork;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    /// <summary>
    /// A commission charges a percentage of the value or a fixed amount (capped by its maximum
    /// charge when it has one), rounded by its rounding type; the charge is shared among the
    /// commission's splits, each a tariff crediting the split's GL account and debiting the
    /// account the value is charged to.
    /// </summary>
    public partial class CommissionAppService : ICommissionAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Commission> _commissionRepository;
        private readonly IRepository<LoanProductCommission> _loanProductCommissionRepository;
        private readonly IRepository<ChartOfAccount> _chartOfAccountRepository;
        /// <summary>
        /// Used only to fill a customer account's product fields when its product GL account id is
        /// still empty.
        /// </summary>
        private readonly ICustomerAccountAppService _customerAccountAppService;

        /// <summary>
        /// Every dependency is required; a null one throws ArgumentNullException naming the missing
        /// argument.
        /// </summary>
        public CommissionAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Commission> commissionRepository, IRepository<LoanProductCommission> loanProductCommissionRepository, IRepository<ChartOfAccount> chartOfAccountRepository, ICustomerAccountAppService customerAccountAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (commissionRepository == null)
                throw new ArgumentNullException("commissionRepository");
            if (loanProductCommissionRepository == null)
                throw new ArgumentNullException("loanProductCommissionRepository");
            if (chartOfAccountRepository == null)
                throw new ArgumentNullException("chartOfAccountRepository");
            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _commissionRepository = commissionRepository;
            _loanProductCommissionRepository = loanProductCommissionRepository;
            _chartOfAccountRepository = chartOfAccountRepository;
            _customerAccountAppService = customerAccountAppService;
        }

        #region ICommissionAppService Members

        /// <summary>
        /// A multiplier of 1 charges each commission once; the debit side is the customer account's
        /// product GL account.
        /// </summary>
        public List<TariffWrapper> ComputeTariffsByCommissions(List<CommissionDTO> commissionDTOs, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false)
        {
            return ComputeTariffs(CommissionIds(commissionDTOs), totalValue, 1d, customerAccountDTO, serviceHeader);
        }

        /// <summary>
        /// Here the caller names the debit GL account directly, and its id, code and name are
        /// copied onto every tariff unchanged.
        /// </summary>
        public List<TariffWrapper> ComputeTariffsByCommissions(List<CommissionDTO> commissionDTOs, decimal totalValue, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader, bool useCache = false)
        {
            return ComputeTariffs(CommissionIds(commissionDTOs), totalValue, 1d, debitChartOfAccountId, debitChartOfAccountCode, debitChartOfAccountName, serviceHeader);
        }

        /// <summary>
        /// Only the loan product's commission links with both this known charge type and this
        /// charge section are used.
        /// </summary>
        public List<TariffWrapper> ComputeTariffsByLoanProduct(Guid loanProductId, int knownChargeType, int chargeSection, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, int termInMonths = 0, decimal topUpAmount = 0m, decimal availableBalance = 0m, bool useCache = false)
        {
            return ComputeTariffs(LoanProductCommissionIds(loanProductId, knownChargeType, chargeSection, serviceHeader), totalValue, 1d, customerAccountDTO, serviceHeader);
        }

        public List<TariffWrapper> ComputeTariffsByLoanProduct(Guid loanProductId, int knownChargeType, int chargeSection, decimal totalValue, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader, int termInMonths = 0, decimal topUpAmount = 0m, decimal availableBalance = 0m, bool useCache = false)
        {
            return ComputeTariffs(LoanProductCommissionIds(loanProductId, knownChargeType, chargeSection, serviceHeader), totalValue, 1d, debitChartOfAccountId, debitChartOfAccountCode, debitChartOfAccountName, serviceHeader);
        }

        /// <summary>
        /// Passing null for the section matches the charge type's links in every section.
        /// </summary>
        public List<TariffWrapper> ComputeTariffsByLoanProduct(Guid loanProductId, int knownChargeType, decimal totalValue, decimal principalBalance, decimal approvedAmount, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false)
        {
            return ComputeTariffs(LoanProductCommissionIds(loanProductId, knownChargeType, null, serviceHeader), totalValue, 1d, customerAccountDTO, serviceHeader);
        }

        public List<TariffWrapper> ComputeTariffsByLoanProduct(Guid loanProductId, int knownChargeType, decimal totalValue, decimal principalBalance, decimal approvedAmount, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader, bool useCache = false)
        {
            return ComputeTariffs(LoanProductCommissionIds(loanProductId, knownChargeType, null, serviceHeader), totalValue, 1d, debitChartOfAccountId, debitChartOfAccountCode, debitChartOfAccountName, serviceHeader);
        }

        /// <summary>
        /// Commissions come from the withdrawal settlement mode link table, matched on its
        /// withdrawalsettlementmodeid column; the methods below follow the same pattern, each with
        /// its own link entity and column.
        /// </summary>
        public List<TariffWrapper> ComputeTariffsByWithdrawalSettlementModeId(Guid withdrawalSettlementModeId, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false)
        {
            return ComputeTariffs(LinkedCommissionIds("WithdrawalSettlementModeCommission", "withdrawalsettlementmodeid", withdrawalSettlementModeId, serviceHeader), totalValue, 1d, customerAccountDTO, serviceHeader);
        }

        public List<TariffWrapper> ComputeTariffsByRefundType(Guid refundTypeId, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false)
        {
            return ComputeTariffs(LinkedCommissionIds("RefundTypeCommission", "refundtypeid", refundTypeId, serviceHeader), totalValue, 1d, customerAccountDTO, serviceHeader);
        }

        public List<TariffWrapper> ComputeTariffsByLoanDisbursementModeId(Guid loanDisbursementModeId, decimal totalValue, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader, bool useCache = false)
        {
            return ComputeTariffs(LinkedCommissionIds("LoanDisbursementModeCommission", "loandisbursementmodeid", loanDisbursementModeId, serviceHeader), totalValue, 1d, debitChartOfAccountId, debitChartOfAccountCode, debitChartOfAccountName, serviceHeader);
        }

        public List<TariffWrapper> ComputeTariffsByBankersChequeBook(Guid bankersChequeBookId, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false)
        {
            return ComputeTariffs(LinkedCommissionIds("BankersChequeCommission", "bankerschequebookid", bankersChequeBookId, serviceHeader), totalValue, 1d, customerAccountDTO, serviceHeader);
        }

        public List<TariffWrapper> ComputeTariffsByBankersChequeBook(Guid bankersChequeBookId, decimal totalValue, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader, bool useCache = false)
        {
            return ComputeTariffs(LinkedCommissionIds("BankersChequeCommission", "bankerschequebookid", bankersChequeBookId, serviceHeader), totalValue, 1d, debitChartOfAccountId, debitChartOfAccountCode, debitChartOfAccountName, serviceHeader);
        }

        public List<TariffWrapper> ComputeTariffsByEmolumentType(Guid emolumentTypeId, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false)
        {
            return ComputeTariffs(LinkedCommissionIds("EmolumentTypeCommission", "emolumenttypeid", emolumentTypeId, serviceHeader), totalValue, 1d, customerAccountDTO, serviceHeader);
        }

        /// <summary>
        /// Each charge is multiplied by the multiplier (for example a number of periods).
        /// </summary>
        public List<TariffWrapper> ComputeTariffsByDebitType(Guid debitTypeId, decimal totalValue, double multiplier, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false)
        {
            // The charge is capped before it is multiplied, so the cap limits a single charge.
            // Example: a fixed 50 with a maximum of 40 and multiplier 3 gives 40 × 3 = 120 before
            // rounding.
            return ComputeTariffs(LinkedCommissionIds("DebitTypeCommission", "debittypeid", debitTypeId, serviceHeader), totalValue, multiplier, customerAccountDTO, serviceHeader);
        }

        #endregion

        /// <summary>
        /// A null list gives no ids and therefore no tariffs; duplicates are kept here and dropped
        /// later by Distinct in ComputeTariffs.
        /// </summary>
        private static List<Guid> CommissionIds(List<CommissionDTO> commissionDTOs)
        {
            return (commissionDTOs ?? new List<CommissionDTO>()).Select(x => x.Id).ToList();
        }

        /// <summary>
        /// Opens its own read-only scope and returns only the commission ids; ComputeTariffs loads
        /// each commission again with its splits.
        /// </summary>
        private List<Guid> LoanProductCommissionIds(Guid loanProductId, int knownChargeType, int? chargeSection, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Because the condition includes chargeSection == null, the section filter drops
                // out when no section is given.
                var specification = new DirectSpecification<LoanProductCommission>(x => x.LoanProductId == loanProductId && x.KnownChargeType == knownChargeType && (chargeSection == null || x.ChargeSection == chargeSection));

                return _loanProductCommissionRepository.AllMatching(specification, serviceHeader).Select(x => x.CommissionId).ToList();
            }
        }

        /// <summary>
        /// The commissions linked to an owner (a refund type, an emolument type...) through the
        /// owner's link entity, whose table holds the owner's id and the commission's id.
        /// </summary>
        private List<Guid> LinkedCommissionIds(string linkEntityName, string ownerIdColumn, Guid ownerId, ServiceHeader serviceHeader)
        {
            // Only the owner id is passed as a parameter; the table name (prefix plus the
            // lower-case pluralized link entity name) and the column are written into the SQL text
            // from the names each caller supplies.
            var sql = string.Format("SELECT commissionid FROM {0}{1} WHERE {2} = @OwnerId", DefaultSettings.Instance.TablePrefix, Pluralizer.Pluralize(linkEntityName).ToLowerInvariant(), ownerIdColumn);

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _commissionRepository.DatabaseSqlQuery<Guid>(sql, serviceHeader, new { OwnerId = ownerId }).ToList();
            }
        }

        private List<TariffWrapper> ComputeTariffs(List<Guid> commissionIds, decimal totalValue, double multiplier, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader)
        {
            // A null account throws here, whereas a null commission list elsewhere just yields no
            // tariffs.
            if (customerAccountDTO == null)
                throw new ArgumentNullException("customerAccountDTO");

            // An empty product GL id means the DTO's product fields have not been filled; this
            // call fills them in place using cached product lookups, which is why the id is read
            // only after it.
            if (customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId == Guid.Empty)
                _customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader, true);

            var debitChartOfAccountId = customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId;

            ChartOfAccount debitChartOfAccount;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // When this lookup returns null, the tariffs still carry the debit id but with
                // code 0 and a null name.
                debitChartOfAccount = _chartOfAccountRepository.Get(debitChartOfAccountId, serviceHeader);
            }

            return ComputeTariffs(commissionIds, totalValue, multiplier, debitChartOfAccountId, debitChartOfAccount != null ? debitChartOfAccount.AccountCode : 0, debitChartOfAccount != null ? debitChartOfAccount.AccountName : null, serviceHeader);
        }

        private List<TariffWrapper> ComputeTariffs(List<Guid> commissionIds, decimal totalValue, double multiplier, Guid debitChartOfAccountId, int debitChartOfAccountCode, string debitChartOfAccountName, ServiceHeader serviceHeader)
        {
            var tariffs = new List<TariffWrapper>();

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Distinct stops a commission that is linked twice from being charged twice.
                foreach (var commissionId in commissionIds.Distinct())
                {
                    // The splits are loaded together with the commission because each split
                    // becomes one tariff.
                    var commission = _commissionRepository.Get(commissionId, serviceHeader, x => x.CommissionSplits);

                    // A missing or locked commission produces no tariffs and does not stop the
                    // rest.
                    if (commission == null || commission.IsLocked)
                        continue;

                    // Example: a Percentage commission of 2.5 on a value of 10,000 gives 250. Any
                    // other charge type takes the fixed amount whatever the value.
                    var charge = commission.ChargeType == (int)ChargeType.Percentage ? totalValue * commission.ChargePercentage / 100m : commission.ChargeFixedAmount;

                    // A maximum of 0 or less means no cap; for example, 250 with a maximum of 200
                    // becomes 200.
                    if (commission.MaximumCharge > 0m)
                        charge = Math.Min(charge, commission.MaximumCharge);

                    // The double multiplier is cast to decimal, and the multiplied charge is
                    // rounded by the commission's rounding type.
                    charge = (charge * (decimal)multiplier).ApplyRounding(commission.RoundingType);

                    // A charge that is zero or negative adds no tariffs; for example, a percentage
                    // commission on a value of 0 is skipped.
                    if (charge <= 0m)
                        continue;

                    foreach (var commissionSplit in commission.CommissionSplits)
                    {
                        // Each split's GL account is read only to copy its code and name; a
                        // missing account leaves code 0 and a null name.
                        var creditChartOfAccount = _chartOfAccountRepository.Get(commissionSplit.ChartOfAccountId, serviceHeader);

                        // Each split amount is rounded on its own, so the parts need not add up to
                        // the charge. Example: a charge of 10 in three 33.33% splits gives 3.333
                        // each before rounding. With more than one split, the split's description
                        // follows the commission's.
                        tariffs.Add(new TariffWrapper
                        {
                            Amount = (charge * commissionSplit.Percentage / 100m).ApplyRounding(commission.RoundingType),
                            Description = commission.CommissionSplits.Count > 1 ? string.Format("{0} - {1}", commission.Description, commissionSplit.Description) : commission.Description,
                            Type = commission.ChargeType,
                            CreditGLAccountId = commissionSplit.ChartOfAccountId,
                            CreditGLAccountCode = creditChartOfAccount != null ? creditChartOfAccount.AccountCode : 0,
                            CreditGLAccountName = creditChartOfAccount != null ? creditChartOfAccount.AccountName : null,
                            DebitGLAccountId = debitChartOfAccountId,
                            DebitGLAccountCode = debitChartOfAccountCode,
                            DebitGLAccountName = debitChartOfAccountName
                        });
                    }
                }
            }

            // The list is empty when no commission qualifies or none has splits.
            return tariffs;
        }
    }
}
