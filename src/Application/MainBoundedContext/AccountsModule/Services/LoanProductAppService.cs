/*
 * Serves loan product data: the product itself by id or code, the records tied to it by
 * LoanProductId, and views that pull in savings and investment product details. Each repository
 * read runs in its own read-only DbContext scope, and the per-product lists share the
 * FindByLoanProduct helper. Savings and investment details come from the injected
 * ISavingsProductAppService and IInvestmentProductAppService, and loan details come from this
 * class's own FindLoanProduct. As a result, FetchLoanProductDeductiblesProductDescription and
 * FindAppraisalProducts issue one lookup per linked product after their own query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class LoanProductAppService : ILoanProductAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanProduct> _loanProductRepository;
        private readonly IRepository<LoanProductDeductible> _loanProductDeductibleRepository;
        private readonly IRepository<LoanProductAppraisalProduct> _loanProductAppraisalProductRepository;
        private readonly IRepository<LoanCycle> _loanCycleRepository;
        private readonly IRepository<LoanProductAuxiliaryCondition> _loanProductAuxiliaryConditionRepository;
        private readonly IRepository<LoanProductAuxiliaryAppraisalFactor> _loanProductAuxiliaryAppraisalFactorRepository;
        private readonly IRepository<LoanProductAuxiliaryGuarantorFactor> _loanProductAuxiliaryGuarantorFactorRepository;
        private readonly IRepository<LoanProductAuxiliaryDisbursementFactor> _loanProductAuxiliaryDisbursementFactorRepository;
        /// <summary>
        /// Savings and investment DTOs come from these app services rather than from repositories.
        /// Their null-id and caching behaviour therefore applies wherever this class looks up those
        /// products.
        /// </summary>
        private readonly ISavingsProductAppService _savingsProductAppService;
        private readonly IInvestmentProductAppService _investmentProductAppService;

        public LoanProductAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<LoanProduct> loanProductRepository, IRepository<LoanProductDeductible> loanProductDeductibleRepository, IRepository<LoanProductAppraisalProduct> loanProductAppraisalProductRepository, IRepository<LoanCycle> loanCycleRepository, IRepository<LoanProductAuxiliaryCondition> loanProductAuxiliaryConditionRepository, IRepository<LoanProductAuxiliaryAppraisalFactor> loanProductAuxiliaryAppraisalFactorRepository, IRepository<LoanProductAuxiliaryGuarantorFactor> loanProductAuxiliaryGuarantorFactorRepository, IRepository<LoanProductAuxiliaryDisbursementFactor> loanProductAuxiliaryDisbursementFactorRepository, ISavingsProductAppService savingsProductAppService, IInvestmentProductAppService investmentProductAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (loanProductRepository == null)
                throw new ArgumentNullException("loanProductRepository");
            if (savingsProductAppService == null)
                throw new ArgumentNullException("savingsProductAppService");
            if (investmentProductAppService == null)
                throw new ArgumentNullException("investmentProductAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _loanProductRepository = loanProductRepository;
            _loanProductDeductibleRepository = loanProductDeductibleRepository;
            _loanProductAppraisalProductRepository = loanProductAppraisalProductRepository;
            _loanCycleRepository = loanCycleRepository;
            _loanProductAuxiliaryConditionRepository = loanProductAuxiliaryConditionRepository;
            _loanProductAuxiliaryAppraisalFactorRepository = loanProductAuxiliaryAppraisalFactorRepository;
            _loanProductAuxiliaryGuarantorFactorRepository = loanProductAuxiliaryGuarantorFactorRepository;
            _loanProductAuxiliaryDisbursementFactorRepository = loanProductAuxiliaryDisbursementFactorRepository;
            _savingsProductAppService = savingsProductAppService;
            _investmentProductAppService = investmentProductAppService;
        }

        #region ILoanProductAppService Members

        public LoanProductDTO FindLoanProduct(Guid loanProductId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without a query. The deductible fill and the appraisal
            // grouping below both reach this guard for loan targets.
            if (loanProductId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _loanProductRepository.Get<LoanProductDTO>(loanProductId, serviceHeader);
            }
        }

        public LoanProductDTO FindLoanProduct(int loanProductCode, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Takes the first product the repository returns for the code, and null when no
                // product matches.
                var loanProductDTOs = _loanProductRepository.AllMatching<LoanProductDTO>(new DirectSpecification<LoanProduct>(x => x.Code == loanProductCode), serviceHeader);

                return loanProductDTOs.Count > 0 ? loanProductDTOs[0] : null;
            }
        }

        public List<LoanProductDeductibleDTO> FindLoanProductDeductibles(Guid loanProductId, ServiceHeader serviceHeader)
        {
            // There is no guard on an empty loanProductId, so the query runs with whatever id is
            // given.
            return FindByLoanProduct<LoanProductDeductible, LoanProductDeductibleDTO>(_loanProductDeductibleRepository, new DirectSpecification<LoanProductDeductible>(x => x.LoanProductId == loanProductId), serviceHeader);
        }

        /// <summary>
        /// Fills each deductible's target product description and GL account from its savings,
        /// investment or loan product.
        /// </summary>
        public void FetchLoanProductDeductiblesProductDescription(List<LoanProductDeductibleDTO> loanProductDeductibleDTOs, ServiceHeader serviceHeader)
        {
            // A null list is treated as empty, so the method returns without doing anything.
            foreach (var loanProductDeductibleDTO in loanProductDeductibleDTOs ?? new List<LoanProductDeductibleDTO>())
            {
                // TargetProductCode is cast to ProductCode. Any value other than Savings,
                // Investment or Loan matches no case and leaves that deductible untouched.
                switch ((ProductCode)loanProductDeductibleDTO.TargetProductCode)
                {
                    case ProductCode.Savings:
                        // Calls FindCachedSavingsProduct with Guid.Empty as the branchId argument.
                        var savingsProductDTO = _savingsProductAppService.FindCachedSavingsProduct(loanProductDeductibleDTO.TargetProductId, Guid.Empty, serviceHeader);
                        // If no product is found, the deductible keeps whatever description and
                        // chart of account it already had; the other two cases below behave the
                        // same way.
                        if (savingsProductDTO != null)
                        {
                            loanProductDeductibleDTO.TargetProductDescription = savingsProductDTO.Description;
                            loanProductDeductibleDTO.TargetProductChartOfAccountId = savingsProductDTO.ChartOfAccountId;
                        }
                        break;
                    case ProductCode.Investment:
                        // With InvestmentProductAppService behind the interface, this read is
                        // cached for five minutes per application domain and id. A renamed product
                        // can therefore show its old description until the entry expires.
                        var investmentProductDTO = _investmentProductAppService.FindCachedInvestmentProduct(loanProductDeductibleDTO.TargetProductId, serviceHeader);
                        if (investmentProductDTO != null)
                        {
                            loanProductDeductibleDTO.TargetProductDescription = investmentProductDTO.Description;
                            loanProductDeductibleDTO.TargetProductChartOfAccountId = investmentProductDTO.ChartOfAccountId;
                        }
                        break;
                    case ProductCode.Loan:
                        // Loan targets are read through this class's uncached FindLoanProduct,
                        // which opens a fresh read-only scope for each deductible.
                        var loanProductDTO = FindLoanProduct(loanProductDeductibleDTO.TargetProductId, serviceHeader);
                        if (loanProductDTO != null)
                        {
                            loanProductDeductibleDTO.TargetProductDescription = loanProductDTO.Description;
                            loanProductDeductibleDTO.TargetProductChartOfAccountId = loanProductDTO.ChartOfAccountId;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The products whose balances a loan's appraisal looks at, by the purpose each is linked
        /// for (0: the loanee's products, 1: eligible income deductions, 2: the guarantors' investments).
        /// </summary>
        public LoanProductAppraisalProductsDTO FindAppraisalProducts(Guid loanProductId, ServiceHeader serviceHeader)
        {
            // Declared outside the scope so the links can be loaded inside it and used after it is
            // disposed. The scope closes before the per-product lookups below, each of which opens
            // its own.
            List<LoanProductAppraisalProduct> links;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Loads the link entities themselves, not DTOs, because only Purpose, ProductCode
                // and TargetProductId are read from them.
                links = _loanProductAppraisalProductRepository.AllMatching(new DirectSpecification<LoanProductAppraisalProduct>(x => x.LoanProductId == loanProductId), serviceHeader);
            }

            // Picks target ids by purpose and product code; for example, targets(1, Savings) gives
            // the savings products linked for eligible income deductions. Each call scans the
            // in-memory links again.
            Func<int, int, IEnumerable<Guid>> targets = (purpose, productCode) => links.Where(x => x.Purpose == purpose && x.ProductCode == productCode).Select(x => x.TargetProductId);

            // Each collection drops ids whose lookup returns null, so a link to a missing product
            // or an empty id does not appear. A product linked twice under the same purpose
            // appears twice, since nothing removes duplicates.
            return new LoanProductAppraisalProductsDTO
            {
                LoanProductCollection = targets(0, (int)ProductCode.Loan).Select(id => FindLoanProduct(id, serviceHeader)).Where(x => x != null).ToList(),
                InvestmentProductCollection = targets(0, (int)ProductCode.Investment).Select(id => _investmentProductAppService.FindInvestmentProduct(id, serviceHeader)).Where(x => x != null).ToList(),
                EligibleIncomeDeductionLoanProductCollection = targets(1, (int)ProductCode.Loan).Select(id => FindLoanProduct(id, serviceHeader)).Where(x => x != null).ToList(),
                EligibleIncomeDeductionInvestmentProductCollection = targets(1, (int)ProductCode.Investment).Select(id => _investmentProductAppService.FindInvestmentProduct(id, serviceHeader)).Where(x => x != null).ToList(),
                EligibleIncomeDeductionSavingsProductCollection = targets(1, (int)ProductCode.Savings).Select(id => _savingsProductAppService.FindSavingsProduct(id, Guid.Empty, serviceHeader)).Where(x => x != null).ToList(),
                GuarantorInvestmentProductCollection = targets(2, (int)ProductCode.Investment).Select(id => _investmentProductAppService.FindInvestmentProduct(id, serviceHeader)).Where(x => x != null).ToList()
            };
        }

        public List<LoanCycleDTO> FindLoanCycles(Guid loanProductId, ServiceHeader serviceHeader)
        {
            // Sorted by Range in memory after the read, so the order does not depend on the
            // repository's order.
            return FindByLoanProduct<LoanCycle, LoanCycleDTO>(_loanCycleRepository, new DirectSpecification<LoanCycle>(x => x.LoanProductId == loanProductId), serviceHeader).OrderBy(x => x.Range).ToList();
        }

        public List<LoanProductAuxiliaryConditionDTO> FindLoanProductAuxiliaryConditions(Guid loanProductId, ServiceHeader serviceHeader)
        {
            // Uses the same helper and LoanProductId filter as the other per-product lists, with
            // no ordering applied.
            return FindByLoanProduct<LoanProductAuxiliaryCondition, LoanProductAuxiliaryConditionDTO>(_loanProductAuxiliaryConditionRepository, new DirectSpecification<LoanProductAuxiliaryCondition>(x => x.LoanProductId == loanProductId), serviceHeader);
        }

        public List<LoanProductAuxiliaryAppraisalFactorDTO> FindLoanProductAuxiliaryAppraisalFactors(Guid loanProductId, ServiceHeader serviceHeader)
        {
            return FindByLoanProduct<LoanProductAuxiliaryAppraisalFactor, LoanProductAuxiliaryAppraisalFactorDTO>(_loanProductAuxiliaryAppraisalFactorRepository, new DirectSpecification<LoanProductAuxiliaryAppraisalFactor>(x => x.LoanProductId == loanProductId), serviceHeader);
        }

        public List<LoanProductAuxiliaryGuarantorFactorDTO> FindLoanProductAuxiliaryGuarantorFactors(Guid loanProductId, ServiceHeader serviceHeader)
        {
            return FindByLoanProduct<LoanProductAuxiliaryGuarantorFactor, LoanProductAuxiliaryGuarantorFactorDTO>(_loanProductAuxiliaryGuarantorFactorRepository, new DirectSpecification<LoanProductAuxiliaryGuarantorFactor>(x => x.LoanProductId == loanProductId), serviceHeader);
        }

        public List<LoanProductAuxiliaryDisbursementFactorDTO> FindLoanProductAuxiliaryDisbursementFactors(Guid loanProductId, ServiceHeader serviceHeader)
        {
            return FindByLoanProduct<LoanProductAuxiliaryDisbursementFactor, LoanProductAuxiliaryDisbursementFactorDTO>(_loanProductAuxiliaryDisbursementFactorRepository, new DirectSpecification<LoanProductAuxiliaryDisbursementFactor>(x => x.LoanProductId == loanProductId), serviceHeader);
        }

        #endregion

        /// <summary>
        /// Shared by the per-product list lookups. The caller builds the specification, and this
        /// helper opens the read-only scope and lets the repository map each match to TDTO.
        /// </summary>
        private List<TDTO> FindByLoanProduct<TEntity, TDTO>(IRepository<TEntity> repository, ISpecification<TEntity> specification, ServiceHeader serviceHeader) where TEntity : Entity where TDTO : class, new()
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The scope stays open until the list has been returned, so the repository query
                // runs inside it.
                return repository.AllMatching<TDTO>(specification, serviceHeader);
            }
        }
    }
}
