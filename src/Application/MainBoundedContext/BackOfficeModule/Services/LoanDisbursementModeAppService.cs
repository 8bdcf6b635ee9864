/*
 * Application service that creates, edits and queries loan disbursement modes and the commissions
 * linked to them. Each write opens its own context scope from the factory, changes entities
 * through the repositories and commits with SaveChanges, while each read opens a read-only scope
 * and projects the entities to DTOs. Commission links are stored as separate
 * LoanDisbursementModeCommission rows, and they are replaced as a whole set, not edited one by
 * one. The default flag is set in a separate scope after an update commits, and a cached copy of
 * the default mode is kept per application domain.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementModeAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementModeCommissionAgg;
using System.Collections.Generic;
using System.Linq;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using Infrastructure.Crosscutting.Framework.Utils;


namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    /// <summary>
    /// Holds no state of its own beyond the injected factory, repositories and cache, so one
    /// instance can serve several calls in turn.
    /// </summary>
    public class LoanDisbursementModeAppService : ILoanDisbursementModeAppService
    {
        /// <summary>
        /// Source of the unit-of-work scopes; every write method commits only the changes made
        /// inside the scope it created.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanDisbursementMode> _loanDisbursementModeRepository;
        private readonly IRepository<LoanDisbursementModeCommission> _loanDisbursementModeCommissionRepository;
        /// <summary>
        /// Read only by FindCachedDefaultLoanDisbursementMode; no method in this class removes or
        /// refreshes its entries.
        /// </summary>
        private readonly IAppCache _appCache;

        public LoanDisbursementModeAppService(IDbContextScopeFactory dbContextScopeFactory, 
            IRepository<LoanDisbursementMode> loanDisbursementModeRepository, 
            IRepository<LoanDisbursementModeCommission> loanDisbursementModeCommissionRepository,
            IAppCache appCache)
        {
            // Each dependency is checked before any field is set, so a half-built service is never
            // returned.
            if (dbContextScopeFactory == null)
                throw new System.ArgumentNullException("dbContextScopeFactory");
            if (loanDisbursementModeRepository == null)
                throw new System.ArgumentNullException("loanDisbursementModeRepository");
            if (loanDisbursementModeCommissionRepository == null)
                throw new System.ArgumentNullException("loanDisbursementModeCommissionRepository");
            if (appCache == null)
                throw new System.ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _loanDisbursementModeRepository = loanDisbursementModeRepository;
            _loanDisbursementModeCommissionRepository = loanDisbursementModeCommissionRepository;
            _appCache = appCache;
        }

        /// <summary>
        /// Builds a new entity with the factory from the savings product, chart of account,
        /// description and category, then copies the arrearage flag and lock state; the returned
        /// DTO is projected from the saved entity rather than echoing the input object.
        /// </summary>
        public LoanDisbursementModeDTO AddNewLoanDisbursementMode(LoanDisbursementModeDTO loanDisbursementModeDTO, ServiceHeader serviceHeader)
        {
            // Null input returns null without opening a scope, so callers must treat null as
            // "nothing added".
            if (loanDisbursementModeDTO == null)
                return null;

            LoanDisbursementModeDTO loanDisbursementModeResultDTO;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var loanDisbursementModeToAdd = LoanDisbursementModeFactory.CreateLoanDisbursementMode(
                        loanDisbursementModeDTO.SavingsProductId,
                        loanDisbursementModeDTO.ChartOfAccountId,
                        loanDisbursementModeDTO.Description,
                        loanDisbursementModeDTO.DisbursementCategory);

                loanDisbursementModeToAdd.RecoverSundryArrearages = loanDisbursementModeDTO.RecoverSundryArrearages;
                
                // Lock or UnLock is called in both cases, so the saved state follows the DTO flag
                // whatever state the factory leaves the entity in.
                if (loanDisbursementModeDTO.IsLocked)                
                    loanDisbursementModeToAdd.Lock();
                else                
                    loanDisbursementModeToAdd.UnLock();

                _loanDisbursementModeRepository.Add(loanDisbursementModeToAdd, serviceHeader);

                scope.SaveChanges(serviceHeader);

                // Projection runs after SaveChanges but still inside the scope, while the entity
                // is tracked.
                loanDisbursementModeResultDTO = loanDisbursementModeToAdd.ProjectedAs<LoanDisbursementModeDTO>();
            }

            return loanDisbursementModeResultDTO;
        }

        /// <summary>
        /// Returns true only when the mode is created and a non-null, non-empty commission list is
        /// saved; with a null or empty list the mode is still saved but the result is false.
        /// </summary>
        public bool AddNewLoanDisbursementMode(LoanDisbursementModeDTO loanDisbursementModeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
        {
            if (loanDisbursementModeDTO == null)
                return false;

            // The parameter is replaced by the projected result, so the Id passed to
            // UpdateCommissions belongs to the new entity; that call opens its own scope, so mode
            // and commissions commit in two separate saves.
            loanDisbursementModeDTO = AddNewLoanDisbursementMode(loanDisbursementModeDTO, serviceHeader);

            return loanDisbursementModeDTO != null && commissionDTOs != null && commissionDTOs.Any() && UpdateCommissions(loanDisbursementModeDTO.Id, commissionDTOs, serviceHeader);
        }

        /// <summary>
        /// Loads the stored mode by Id, builds a detached entity from the DTO fields and hands both
        /// to the repository's Merge. The result is true when SaveChanges returns zero or more, and
        /// it stays false when no mode has that Id.
        /// </summary>
        public bool UpdateLoanDisbursementMode(LoanDisbursementModeDTO loanDisbursementModeDTO, ServiceHeader serviceHeader)
        {
            bool result = false;

            if (loanDisbursementModeDTO == null)
                return result;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var loanDiburementModeToEdit = _loanDisbursementModeRepository.Get(loanDisbursementModeDTO.Id, serviceHeader);

                if (loanDiburementModeToEdit != null)
                {
                    // The merged entity comes from the same factory as a new one, so only the
                    // fields set here and below reach Merge.
                    var loanDisbursementModeMerged = LoanDisbursementModeFactory.CreateLoanDisbursementMode(loanDisbursementModeDTO.SavingsProductId, loanDisbursementModeDTO.ChartOfAccountId, loanDisbursementModeDTO.Description, loanDisbursementModeDTO.DisbursementCategory);

                    if (loanDisbursementModeDTO.IsLocked)
                        loanDisbursementModeMerged.Lock();
                    else
                        loanDisbursementModeMerged.UnLock();

                    loanDisbursementModeMerged.RecoverSundryArrearages = loanDisbursementModeDTO.RecoverSundryArrearages;

                    _loanDisbursementModeRepository.Merge(loanDiburementModeToEdit, loanDisbursementModeMerged, serviceHeader);

                    result = scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            // Runs after the update scope is disposed and outside the found check, so setting the
            // default is its own commit; its return value does not affect the result. If the Id
            // was not found, the default step also finds nothing and returns false.
            if (loanDisbursementModeDTO.IsDefault)                
                SetLoanDisbursementModeAsDefault(loanDisbursementModeDTO.Id, serviceHeader);

            return result;
        }

        /// <summary>
        /// Commissions are replaced only if the mode update returns true. A null list gives false
        /// after the mode is saved. An empty list passes through, so UpdateCommissions removes
        /// every link without adding any.
        /// </summary>
        public bool UpdateLoanDisbursementMode(LoanDisbursementModeDTO loanDisbursementModeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader)
        {
            if (loanDisbursementModeDTO == null)
                return false;

            return UpdateLoanDisbursementMode(loanDisbursementModeDTO, serviceHeader) && commissionDTOs != null && UpdateCommissions(loanDisbursementModeDTO.Id, commissionDTOs, serviceHeader);
        }

        /// <summary>
        /// Returns null rather than an empty list when the repository yields nothing.
        /// </summary>
        public List<LoanDisbursementModeDTO> FindLoanDisbursementModes(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var loanDisbursementModeDTO = _loanDisbursementModeRepository.GetAll(serviceHeader);

                if (loanDisbursementModeDTO != null && loanDisbursementModeDTO.Any())
                {
                    return loanDisbursementModeDTO.ProjectedAsCollection<LoanDisbursementModeDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Pages modes matching the default specification, ordered by SequentialId; pageIndex and
        /// pageSize go to the repository unchecked, and ItemsCount is the repository's total count,
        /// not the size of this page.
        /// </summary>
        public PageCollectionInfo<LoanDisbursementModeDTO> FindLoanDisbursementModes(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var contractSpecifications = LoanDisbursementModeSpecifications.DefaultSpec();
                var orderingSpecification = new List<string> { "SequentialId" };

                var pageCollection = _loanDisbursementModeRepository.AllMatchingPaged(contractSpecifications, pageIndex, pageSize, orderingSpecification, true, serviceHeader);

                if (pageCollection != null)
                {
                    var loanDisbursementModeDTOs = pageCollection.PageCollection.ProjectedAsCollection<LoanDisbursementModeDTO>();
                    var totalItemCount = pageCollection.ItemsCount;

                    var loanDisbursementModePageCollectionDTO = new PageCollectionInfo<LoanDisbursementModeDTO> { PageCollection = loanDisbursementModeDTOs, ItemsCount = totalItemCount };

                    return loanDisbursementModePageCollectionDTO;
                }

                return null;
            }
        }

        /// <summary>
        /// Same paging as the overload above, but filtered by the full-text specification built
        /// from text.
        /// </summary>
        public PageCollectionInfo<LoanDisbursementModeDTO> FindLoanDisbursementModes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var contractSpecifications = LoanDisbursementModeSpecifications.LoanDisbursementModeFullText(text);
                var orderingSpecification = new List<string> { "SequentialId" };

                var pageCollection = _loanDisbursementModeRepository.AllMatchingPaged(contractSpecifications, pageIndex, pageSize, orderingSpecification, true, serviceHeader);

                if (pageCollection != null)
                {
                    var loanDisbursementModeDTOs = pageCollection.PageCollection.ProjectedAsCollection<LoanDisbursementModeDTO>();
                    var totalItemCount = pageCollection.ItemsCount;

                    var loanDisbursementModePageCollectionDTO = new PageCollectionInfo<LoanDisbursementModeDTO> { PageCollection = loanDisbursementModeDTOs, ItemsCount = totalItemCount };

                    return loanDisbursementModePageCollectionDTO;
                }

                return null;
            }
        }

        public LoanDisbursementModeDTO FindLoanDisbursementMode(System.Guid loanDisbursementModeId, ServiceHeader serviceHeader)
        {
            // An empty Guid is rejected before any scope is opened.
            if (loanDisbursementModeId == System.Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var loanDisbursementMode = _loanDisbursementModeRepository.Get(loanDisbursementModeId, serviceHeader);

                if (loanDisbursementMode != null)
                {
                    return loanDisbursementMode.ProjectedAs<LoanDisbursementModeDTO>();
                }

                return null;
            }
        }
        
        /// <summary>
        /// Returns a mode only when exactly one matches the default specification; with zero or
        /// several matches it returns null, so a second default would make this method return
        /// nothing.
        /// </summary>
        public LoanDisbursementModeDTO FindDefaultLoanDisbursementMode(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = LoanDisbursementModeSpecifications.DefaultLoanDisbursementMode();

                var loanDisbursementModeObjectCollection = _loanDisbursementModeRepository.AllMatching(specification, serviceHeader);

                if (loanDisbursementModeObjectCollection != null && 
                    loanDisbursementModeObjectCollection.Any() && 
                    loanDisbursementModeObjectCollection.Count() == 1)
                {
                    // SingleOrDefault cannot throw here, because the count was just checked to be
                    // one.
                    var loanDisbursementMode = loanDisbursementModeObjectCollection.SingleOrDefault();

                    if (loanDisbursementMode != null)
                    {
                        return loanDisbursementMode.ProjectedAs<LoanDisbursementModeDTO>();
                    }

                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// The cache key is built from the domain name, e.g. "Branch1" gives
        /// "Branch1_DefaultLoanDisbursementMode", so each domain keeps its own entry. The database
        /// query runs only when the key is missing.
        /// </summary>
        public LoanDisbursementModeDTO FindCachedDefaultLoanDisbursementMode(ServiceHeader serviceHeader)
        {            
            var launDisbursementMode = _appCache.GetOrAdd(
                string.Format("{0}_DefaultLoanDisbursementMode", serviceHeader.ApplicationDomainName),
                () => FindDefaultLoanDisbursementMode(serviceHeader));

            return launDisbursementMode;
        }

        /// <summary>
        /// Picks a mode for a savings product. A single match is returned as is; with several
        /// matches, the one flagged default is returned only if exactly one is flagged. For
        /// example, three matches with one default return that one, and three with two defaults
        /// return null.
        /// </summary>
        public LoanDisbursementModeDTO FindLoanDisbursementModeWithSavingsProductId(System.Guid savingsProductId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = LoanDisbursementModeSpecifications.LoanDisbursementModeWithSavingsProductId(savingsProductId);

                var loanDisbursementModeObjectCollection = _loanDisbursementModeRepository.AllMatching(specification, serviceHeader);

                if (loanDisbursementModeObjectCollection != null && loanDisbursementModeObjectCollection.Any())
                {
                    LoanDisbursementMode loanDisbursementMode = null;

                    if (loanDisbursementModeObjectCollection.Count() == 1)
                    {
                        loanDisbursementMode = loanDisbursementModeObjectCollection.FirstOrDefault();
                    }
                    else if (loanDisbursementModeObjectCollection.Where(x => x.IsDefault).Count() == 1)
                    {
                        loanDisbursementMode = loanDisbursementModeObjectCollection.Where(x => x.IsDefault).FirstOrDefault();
                    }

                    if (loanDisbursementMode != null)
                    {
                        return loanDisbursementMode.ProjectedAs<LoanDisbursementModeDTO>();
                    }

                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// Reads the link rows for the mode and returns the Commission of each projected link. An
        /// empty Guid or a null collection gives null, while an existing but empty collection gives
        /// an empty list.
        /// </summary>
        public List<CommissionDTO> FindCommissions(System.Guid loanDisbursementModeId, ServiceHeader serviceHeader)
        {
            if (loanDisbursementModeId == System.Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LoanDisbursementModeCommissionSpecifications.LoanDisbursementModeCommissionWithLoanDisbursementModeId(loanDisbursementModeId);

                var loanDisbursementModeCommissions = _loanDisbursementModeCommissionRepository.AllMatching(spec, serviceHeader);

                if (loanDisbursementModeCommissions != null)
                {
                    // Projecting to the link DTO first, then selecting Commission, yields
                    // CommissionDTOs without loading commissions by a second query here.
                    return loanDisbursementModeCommissions.ProjectedAsCollection<LoanDisbursementModeCommissionDTO>().Select(p => p.Commission).ToList();
                }

                return null;
            }
        }

        /// <summary>
        /// Replaces the mode's commission set. All existing links are removed, then one link is
        /// added per list entry, and both are committed by one SaveChanges. An unknown mode Id
        /// returns false with nothing changed. A commission repeated in the list is added once per
        /// occurrence.
        /// </summary>
        public bool UpdateCommissions(System.Guid loanDisbursementModeId, List<CommissionDTO> commissions, ServiceHeader serviceHeader)
        {
            if (commissions == null)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var loanDisbursementMode = _loanDisbursementModeRepository.Get(loanDisbursementModeId, serviceHeader);

                if (loanDisbursementMode != null)
                {
                    var spec = LoanDisbursementModeCommissionSpecifications.LoanDisbursementModeCommissionWithLoanDisbursementModeId(loanDisbursementModeId);

                    var oldLoanDisbursementModeCommissions = _loanDisbursementModeCommissionRepository.AllMatching(spec, serviceHeader);

                    if (oldLoanDisbursementModeCommissions != null)
                    {
                        // Removal happens before the additions, so a commission present in both
                        // old and new sets ends up as a fresh link row.
                        oldLoanDisbursementModeCommissions.ForEach(x => _loanDisbursementModeCommissionRepository.Remove(x, serviceHeader));
                    }

                    if (commissions != null && commissions.Any())
                    {
                        foreach(var commission in commissions)
                        {
                            // Only each commission's Id is read; the other DTO fields are not
                            // stored on the link.
                            LoanDisbursementModeCommission loanDisbursementModeCommission = LoanDisbursementModeCommissionFactory.CreateLoanDisbursementModeCommission(loanDisbursementMode.Id, commission.Id);

                            _loanDisbursementModeCommissionRepository.Add(loanDisbursementModeCommission, serviceHeader);
                        }
                    }

                    // True for any non-negative save count, including zero changes.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Marks one mode as default and calls ResetAsDefault on every other mode in the same
        /// scope, so after one save at most this mode carries the flag. This is what the
        /// exactly-one check in FindDefaultLoanDisbursementMode expects. For example, with modes A,
        /// B and C where B is default, setting C resets A and B and flags C.
        /// </summary>
        private bool SetLoanDisbursementModeAsDefault(System.Guid loanDisbursementModeId, ServiceHeader serviceHeader)
        {
            if (loanDisbursementModeId == System.Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // An empty Guid has already returned false; an Id with no stored mode also returns
                // false without resetting any other mode.
                var loanDisbursementMode = _loanDisbursementModeRepository.Get(loanDisbursementModeId, serviceHeader);

                // Set as default
                if (loanDisbursementMode != null)
                {
                    loanDisbursementMode.SetAsDefault();
                    
                    // All modes are loaded, including the target, which the Id comparison below
                    // skips so its new flag is kept.
                    var modesCollection = _loanDisbursementModeRepository.GetAll(serviceHeader);

                    foreach (var otherLoanDisbursementModes in modesCollection)
                    {
                        if (otherLoanDisbursementModes.Id != loanDisbursementMode.Id)
                        {
                            // Each other mode is fetched again by Id through Get before it is
                            // reset, rather than using the item taken from GetAll.
                            var LoanDisbursementModeToResetAsDefault = _loanDisbursementModeRepository.Get(otherLoanDisbursementModes.Id, serviceHeader);

                            LoanDisbursementModeToResetAsDefault.ResetAsDefault();
                        }
                    }

                    return scope.SaveChanges(serviceHeader) >= 0;
                }

                return false;
            }
        }
    }
}
