using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRepaymentModeAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRepaymentModeMappingAgg;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    /// <summary>
    /// Provides services for managing loan repayment modes and their mappings, including creation, updating, and retrieval operations.
    /// </summary>
    /// <remarks>This service handles the core operations related to loan repayment modes such as adding new
    /// loan repayment modes, updating existing ones, and retrieving information about default repayment modes. It also
    /// manages the mappings between loan repayment modes and their associated conditions using employer and loan product
    /// identifiers. All database operations are performed within a unit of work context to ensure data consistency and
    /// transaction management.</remarks>
    public class LoanRepaymentModeAppService : ILoanRepaymentModeAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanRepaymentMode> _loanRepaymentModeRepository;
        private readonly IRepository<LoanRepaymentModeMapping> _loanRepaymentModeMappingRepository;

        #region Constructors

        /// <summary>
        /// Configures data access context and repositories.
        /// </summary>
        public LoanRepaymentModeAppService(IDbContextScopeFactory dbContextScopeFactory, 
            IRepository<LoanRepaymentMode> loanRepaymentModeRepository,
            IRepository<LoanRepaymentModeMapping> loanRepaymentModeMappingRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (loanRepaymentModeRepository == null)
                throw new ArgumentNullException("loanRepaymentModeRepository");

            if (loanRepaymentModeMappingRepository == null)
                throw new ArgumentNullException("loanRepaymentModeMappingRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _loanRepaymentModeRepository = loanRepaymentModeRepository;
            _loanRepaymentModeMappingRepository = loanRepaymentModeMappingRepository;
        }

		#endregion

        #region ILoanRepaymentModeAppService Members

        /// <summary>
        ///  Add New LoanRepaymentMode.
        /// </summary>
        public LoanRepaymentModeDTO AddNewLoanRepaymentMode(LoanRepaymentModeDTO loanRepaymentModeDTO, ServiceHeader serviceHeader)
        {
            LoanRepaymentModeDTO loanRepaymentModeResultDTO;

            // A null DTO yields null rather than an exception, and no scope is opened.
            if (loanRepaymentModeDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    // Creating
                    LoanRepaymentMode loanRepaymentModeNew =
                        LoanRepaymentModeFactory.CreateLoanRepaymentMode(loanRepaymentModeDTO.CreditTypeId, loanRepaymentModeDTO.Description, loanRepaymentModeDTO.StandingOrderTrigger);
                    // Locking?
                    if (loanRepaymentModeDTO.IsLocked)
                    {
                        loanRepaymentModeNew.Lock();
                    }
                    else
                    {
                        loanRepaymentModeNew.UnLock();
                    }
                    // The projection below runs after SaveChanges, so the returned DTO reflects
                    // the entity as it stands after the save.
                    _loanRepaymentModeRepository.Add(loanRepaymentModeNew, serviceHeader);
                    // Uow
                    dbContextScope.SaveChanges(serviceHeader);
                    loanRepaymentModeResultDTO = loanRepaymentModeNew.ProjectedAs<LoanRepaymentModeDTO>();
                }
            }
            else
            {
                return null;
            }
            return loanRepaymentModeResultDTO;
        }

        /// <summary>
        ///  Update Existing LoanRepaymentMode.
        /// </summary>
        public bool UpdateLoanRepaymentMode(LoanRepaymentModeDTO loanRepaymentModeDTO, ServiceHeader serviceHeader)
        {
            // An empty Guid can never match a stored mode, so the method returns early without
            // opening a scope.
            if (loanRepaymentModeDTO == null || loanRepaymentModeDTO.Id == Guid.Empty)
            {
                return false;
            }

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                LoanRepaymentMode loanRepaymentModeResult = _loanRepaymentModeRepository.Get(loanRepaymentModeDTO.Id, serviceHeader);

                if (loanRepaymentModeResult != null)
                {
                    // The factory builds a detached entity that only carries the new values. Merge
                    // copies them onto the stored row, so the stored Id is kept and the DTO's Id
                    // is used only for the lookup.
                    LoanRepaymentMode loanRepaymentModeUpdated =
                        LoanRepaymentModeFactory.CreateLoanRepaymentMode(loanRepaymentModeDTO.CreditTypeId, loanRepaymentModeDTO.Description, loanRepaymentModeDTO.StandingOrderTrigger);

                    // Locking?
                    if (loanRepaymentModeDTO.IsLocked)
                    {
                        loanRepaymentModeUpdated.Lock();
                    }
                    else
                    {
                        loanRepaymentModeUpdated.UnLock();
                    }

                    // Lock state is set on the detached entity before merging, so the lock flag
                    // travels through Merge along with the other fields.
                    _loanRepaymentModeRepository.Merge(loanRepaymentModeResult, loanRepaymentModeUpdated, serviceHeader);
                    // The comparison is true whenever the save does not throw, even when no column
                    // actually changed.
                    return dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        ///  Find All LoanRepaymentMode.
        /// </summary>
        public List<LoanRepaymentModeDTO> FindLoanRepaymentModes(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                List<LoanRepaymentMode> resultLoanRepaymentMode = _loanRepaymentModeRepository.GetAll(serviceHeader);
                // Callers receive null, not an empty list, when no modes exist.
                if (resultLoanRepaymentMode != null && resultLoanRepaymentMode.Any())
                {
                    return resultLoanRepaymentMode.ProjectedAsCollection<LoanRepaymentModeDTO>();
                }
                return null;
            }
        }

        /// <summary>
        ///  Find All LoanRepaymentMode.
        /// </summary>
        public PageCollectionInfo<LoanRepaymentModeDTO> FindLoanRepaymentModes(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<LoanRepaymentMode> spec = LoanRepaymentModeSpecifications.DefaultSpec();
                // The includes and the true flag are passed straight to AllMatchingPaged. Their
                // meaning for ordering is decided by the repository.
                List<string> includes = new List<string> { "SequentialId" };
                PageCollectionInfo<LoanRepaymentMode> pageCollection = _loanRepaymentModeRepository.AllMatchingPaged(spec, pageIndex, pageSize, includes, true, serviceHeader);
                // A null page from the repository is passed on as null. Otherwise only the current
                // page is projected, while ItemsCount keeps the total across all pages. For
                // example, 45 modes with a pageSize of 10 give 10 DTOs and an ItemsCount of 45.
                if (pageCollection != null)
                {
                    List<LoanRepaymentModeDTO> lstLoanRepaymentModeDTO = pageCollection.PageCollection.ProjectedAsCollection<LoanRepaymentModeDTO>();
                    int itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<LoanRepaymentModeDTO>
                    {
                        PageCollection = lstLoanRepaymentModeDTO,
                        ItemsCount = itemsCount
                    };
                }
                return null;
            }
        }

        /// <summary>
        ///  Find All LoanRepaymentMode with Full-text search.
        /// </summary>
        public PageCollectionInfo<LoanRepaymentModeDTO> FindLoanRepaymentModes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The text goes to the full-text specification unchanged, so how null or empty
                // text is treated is decided there.
                ISpecification<LoanRepaymentMode> spec = LoanRepaymentModeSpecifications.LoanRepaymentModeFullText(text);
                List<string> includes = new List<string> { "SequentialId" };
                PageCollectionInfo<LoanRepaymentMode> pageCollection = _loanRepaymentModeRepository.AllMatchingPaged(spec, pageIndex, pageSize, includes, true, serviceHeader);
                if (pageCollection != null)
                {
                    List<LoanRepaymentModeDTO> lstLoanRepaymentModeDTO = pageCollection.PageCollection.ProjectedAsCollection<LoanRepaymentModeDTO>();
                    int itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<LoanRepaymentModeDTO>
                    {
                        PageCollection = lstLoanRepaymentModeDTO,
                        ItemsCount = itemsCount
                    };
                }
                return null;
            }
        }

        /// <summary>
        ///  Find LoanRepaymentMode by id.
        /// </summary>
        public LoanRepaymentModeDTO FindLoanRepaymentMode(Guid loanRepaymentModeId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without querying the database.
            if (loanRepaymentModeId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    LoanRepaymentMode resultLoanRepaymentMode = _loanRepaymentModeRepository.Get(loanRepaymentModeId, serviceHeader);
                    if (resultLoanRepaymentMode != null)
                    {
                        return resultLoanRepaymentMode.ProjectedAs<LoanRepaymentModeDTO>();
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Find the loan repayment mode that should be used for a given employer mapping.
        /// </summary>
        /// <param name="employerId">The employer associated with the mapping.</param>
        /// <param name="loanProductId">The loan product to which the mapping applies.</param>
        /// <param name="serviceHeader">The service header to use in the operation.</param>
        /// <returns>
        /// A DTO representation of the loan repayment mode mapped to the specified employer-product
        /// combination when exactly one such mapping exists; otherwise null.
        /// </returns>
        public LoanRepaymentModeDTO FindDefaultLoanRepaymentMode(Guid employerId, Guid loanProductId, ServiceHeader serviceHeader)
        {
            LoanRepaymentModeDTO resultLoanRepaymentModeDTO = null;

            List<LoanRepaymentModeMappingDTO> matchingLoanRepaymentModeMappingDTO = FindLoanRepaymentModeMappings(employerId, loanProductId, serviceHeader);
            // Exactly one mapping must exist for the employer and product. With none, or with two
            // or more mappings, no mode is chosen and null is returned.
            if (matchingLoanRepaymentModeMappingDTO != null && matchingLoanRepaymentModeMappingDTO.Any() && matchingLoanRepaymentModeMappingDTO.Count == 1)
            {
                LoanRepaymentModeMappingDTO mapping = matchingLoanRepaymentModeMappingDTO[0];
                if (mapping != null)
                {
                    // The mapping holds only the mode's id, so the mode is loaded separately. The
                    // result is null if that id is empty or the mode no longer exists.
                    resultLoanRepaymentModeDTO = FindLoanRepaymentMode(mapping.LoanRepaymentModeId, serviceHeader);
                }
            }

            return resultLoanRepaymentModeDTO;
        }

        /// <summary>
        ///  Update Existing LoanRepaymentModeMappings.
        /// </summary>
        public bool UpdateLoanRepaymentModeMappings(Guid loanRepaymentModeId, List<LoanRepaymentModeMappingDTO> loanRepaymentModeMappingCollection, ServiceHeader serviceHeader)
        {
            // All adds and removes are committed together by the single SaveChanges at the end.
            // The lookups inside run in read-only scopes nested in this one.
            using (IDbContextScope context = _dbContextScopeFactory.Create())
            {
                // Find All Persisted LoanRepaymentModeMapping with loanRepaymentModeId
                List<LoanRepaymentModeMappingDTO> currentLoanRepaymentModeMapping = FindLoanRepaymentModeMappings(loanRepaymentModeId, serviceHeader);
                // FindLoanRepaymentModeMappings returns null when nothing is stored, not an empty
                // list. This branch covers both cases and only adds mappings, since there is
                // nothing to diff against.
                if (currentLoanRepaymentModeMapping != null && currentLoanRepaymentModeMapping.Any())
                {
                    // LoanRepaymentModeMapping Inclusion Analysis
                    IEnumerable<LoanRepaymentModeMappingDTO> lstStandardBLEInclusion = (currentLoanRepaymentModeMapping ?? new List<LoanRepaymentModeMappingDTO>()).Select(c => c);
                    IEnumerable<LoanRepaymentModeMappingDTO> lstBLEInclusion = (loanRepaymentModeMappingCollection ?? new List<LoanRepaymentModeMappingDTO>()).Select(c => c);

                    // Intersect
                    IEnumerable<LoanRepaymentModeMappingDTO> lstMappingIntersection = lstStandardBLEInclusion.Intersect(lstBLEInclusion, new LoanRepaymentModeMappingDTOEqualityComparer());
                    // Box Inclusion - not exists in Standard
                    IEnumerable<LoanRepaymentModeMappingDTO> lstMappingAdded = lstBLEInclusion.Except(lstMappingIntersection, new LoanRepaymentModeMappingDTOEqualityComparer());
                    // Standard Exclusion - Box missing
                    IEnumerable<LoanRepaymentModeMappingDTO> lstMappingRemoved = lstStandardBLEInclusion.Except(lstMappingIntersection, new LoanRepaymentModeMappingDTOEqualityComparer());

                    // Merge inclusion
                    foreach (LoanRepaymentModeMappingDTO mappingRelationBoxAdded in lstMappingAdded)
                    {
                        // Build new One
                        LoanRepaymentModeMapping newBLENonPhysicalServiceRelation = LoanRepaymentModeMappingFactory.CreateLoanRepaymentModeMapping(
                            mappingRelationBoxAdded.LoanRepaymentModeId, mappingRelationBoxAdded.EmployerId, mappingRelationBoxAdded.LoanProductId);
                        _loanRepaymentModeMappingRepository.Add(newBLENonPhysicalServiceRelation, serviceHeader);
                    }

                    // Merge Exclusion
                    foreach (LoanRepaymentModeMappingDTO mappingRelationBoxRemoved in lstMappingRemoved)
                    {
                        // The removed entries come from the stored set, so their Id is a persisted
                        // key. A row that can no longer be found is skipped instead of raising an
                        // error.
                        LoanRepaymentModeMapping mappingRelationBoxToRemove = _loanRepaymentModeMappingRepository.Get(mappingRelationBoxRemoved.Id, serviceHeader);
                        if (mappingRelationBoxToRemove != null)
                        {
                            _loanRepaymentModeMappingRepository.Remove(mappingRelationBoxToRemove, serviceHeader);
                        }
                    }
                }
                else
                {
                    // Merge Inclusion
                    foreach (LoanRepaymentModeMappingDTO mappingRelationBoxAdded in loanRepaymentModeMappingCollection ?? new List<LoanRepaymentModeMappingDTO>())
                    {
                        // Build new One
                        LoanRepaymentModeMapping newBLENonPhysicalServiceRelation = LoanRepaymentModeMappingFactory.CreateLoanRepaymentModeMapping(
                            mappingRelationBoxAdded.LoanRepaymentModeId, mappingRelationBoxAdded.EmployerId, mappingRelationBoxAdded.LoanProductId);
                        _loanRepaymentModeMappingRepository.Add(newBLENonPhysicalServiceRelation, serviceHeader);
                    }
                }

                // SaveChanges returns a count of affected rows, which is never negative, so this
                // reports true whenever the save does not throw. That includes the case where
                // nothing changed.
                return context.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Find loan repayment mode mappings for a specific loan repayment mode.
        /// </summary>
        /// <param name="loanRepaymentModeId">The identifier of the loan repayment mode.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>A list with the <see cref="LoanRepaymentModeMappingDTO"/> loan repayment mode mappings or null if none is found.</returns>
        public List<LoanRepaymentModeMappingDTO> FindLoanRepaymentModeMappings(Guid loanRepaymentModeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<LoanRepaymentModeMapping> spec = 
                    LoanRepaymentModeMappingSpecifications.LoanRepaymentModeMappingWithLoanRepaymentModeId(loanRepaymentModeId);
                List<LoanRepaymentModeMapping> resultLoanRepaymentModeMapping = _loanRepaymentModeMappingRepository.AllMatching(spec, serviceHeader);
                // No matching mappings gives null, not an empty list. Both callers in this class
                // depend on that null check.
                if (resultLoanRepaymentModeMapping != null && resultLoanRepaymentModeMapping.Any())
                {
                    return resultLoanRepaymentModeMapping.ProjectedAsCollection<LoanRepaymentModeMappingDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Find a loan repayment mode mapping with specific employer and loan product relationship.
        /// </summary>
        /// <param name="employerId">The employer associated with the mapping.</param>
        /// <param name="loanProductId">The loan product to which the mapping applies.</param>
        /// <param name="serviceHeader">The service header to use in the operation.</param>
        /// <returns>
        /// A list with the <see cref="LoanRepaymentModeMappingDTO"/> loan repayment mode mappings or null if none is found.
        /// </returns>
        private List<LoanRepaymentModeMappingDTO> FindLoanRepaymentModeMappings(Guid employerId, Guid loanProductId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<LoanRepaymentModeMapping> spec =
                    LoanRepaymentModeMappingSpecifications.LoanRepaymentModeMappingWithEmployerIdAndLoanProductId(employerId, loanProductId);
                List<LoanRepaymentModeMapping> resultLoanRepaymentModeMapping = _loanRepaymentModeMappingRepository.AllMatching(spec, serviceHeader);
                // Null is returned when no mapping matches, which FindDefaultLoanRepaymentMode
                // treats as there being no default.
                if (resultLoanRepaymentModeMapping != null && resultLoanRepaymentModeMapping.Any())
                {
                    return resultLoanRepaymentModeMapping.ProjectedAsCollection<LoanRepaymentModeMappingDTO>();
                }
                return null;
            }
        }

        #endregion
    }
}
