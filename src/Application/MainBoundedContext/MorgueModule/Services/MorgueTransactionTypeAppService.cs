/*
 * Manages morgue transaction type records: it validates incoming DTOs, builds domain entities
 * through the factory, writes them inside a unit-of-work scope and reads them back as DTOs. Adds
 * and updates open a scope with Create and call SaveChangesAsync on it before the scope is
 * disposed, while every query runs inside a read-only scope. The scope factory and repository are
 * injected once and shared by all calls, and the service holds no other state, so calls do not
 * depend on each other's order.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueTransactionTypeAgg;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public class MorgueTransactionTypeAppService : IMorgueTransactionTypeAppService
    {
        #region Instance Variables

        /// <summary>
        /// Each method opens its scope from this factory; writes need the writable scope because
        /// they save through it.
        /// </summary>
        private readonly Valrezo.EntityFramework.Interfaces.IDbContextScopeFactory _dbContextScopeFactory;
        private readonly Domain.Seedwork.IRepository<MorgueTransactionType> _morgueTransactionTypeRepository;

        #endregion Instance Variables

        #region Constructors

        /// <summary>
        /// Both dependencies are checked before either field is set, so a null argument fails
        /// construction instead of surfacing later inside an async call.
        /// </summary>
        public MorgueTransactionTypeAppService(Valrezo.EntityFramework.Interfaces.IDbContextScopeFactory dbContextScopeFactory, Domain.Seedwork.IRepository<MorgueTransactionType> morgueTransactionTypeRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (morgueTransactionTypeRepository == null)
                throw new ArgumentNullException("morgueTransactionTypeRepository");
            _dbContextScopeFactory = dbContextScopeFactory;

            _morgueTransactionTypeRepository = morgueTransactionTypeRepository;
        }

        #endregion Constructors

        #region IMorgueTransactionTypeAppService Members

        public async Task<MorgueTransactionTypeDTO> AddNewMorgueTransactionTypeAsync(MorgueTransactionTypeDTO morgueTransactionTypeDTO, ServiceHeader serviceHeader)
        {
            // Validation runs on a binding model projected from the DTO, before any scope is
            // opened, so bad input never reaches the repository; all error messages are joined
            // with newlines into one InvalidOperationException.
            var projection = morgueTransactionTypeDTO.ProjectedAs<MorgueTransactionTypeBindingModel>();
            projection.ValidateAll();
            if (projection.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, projection.ErrorMessages));

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var morgueTransactionType = MorgueTransactionTypeFactory.CreateMorgueTransactionType(
                    funeralHomeId: morgueTransactionTypeDTO.FuneralHomeId,
                    chartOfAccountId: morgueTransactionTypeDTO.ChartOfAccountId,
                    description: morgueTransactionTypeDTO.Description);

                // The lock flag is set on the new entity before it is added, so a single save
                // stores both the fields and the locked state.
                if (morgueTransactionTypeDTO.IsLocked)
                    morgueTransactionType.Lock();
                else
                    morgueTransactionType.UnLock();

                _morgueTransactionTypeRepository.Add(morgueTransactionType, serviceHeader);

                await dbContextScope.SaveChangesAsync(serviceHeader);
                // The result is projected from the entity after the save, not echoed back from the
                // input DTO.
                return morgueTransactionType.ProjectedAs<MorgueTransactionTypeDTO>();
            }
        }

        public async Task<bool> UpdateMorgueTransactionTypeAsync(MorgueTransactionTypeDTO morgueTransactionTypeDTO, ServiceHeader serviceHeader)
        {
            var projection = morgueTransactionTypeDTO.ProjectedAs<MorgueTransactionTypeBindingModel>();
            projection.ValidateAll();
            if (projection.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, projection.ErrorMessages));

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The Id comes from the DTO; an unknown Id skips the save and yields false rather
                // than throwing.
                var morgueTransactionTypeInDb = await _morgueTransactionTypeRepository.GetAsync(morgueTransactionTypeDTO.Id, serviceHeader);
                if (morgueTransactionTypeInDb != null)
                {
                    // This entity serves only as the source of the DTO's values for Merge with the
                    // stored record; it is never added to the repository.
                    var morgueTransactionType = MorgueTransactionTypeFactory.CreateMorgueTransactionType(
                        funeralHomeId: morgueTransactionTypeDTO.FuneralHomeId,
                        chartOfAccountId: morgueTransactionTypeDTO.ChartOfAccountId,
                        description: morgueTransactionTypeDTO.Description);

                    if (morgueTransactionTypeDTO.IsLocked)
                        morgueTransactionType.Lock();
                    else
                        morgueTransactionType.UnLock();

                    _morgueTransactionTypeRepository.Merge(morgueTransactionTypeInDb, morgueTransactionType, serviceHeader);

                    // True only when the save reports at least one change, so a record that is
                    // found but whose save returns 0 still yields false.
                    return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
                }
                else
                    return false;
            }
        }

        public async Task<List<MorgueTransactionTypeDTO>> FindMorgueTransactionTypesAsync(ServiceHeader serviceHeader)
        {
            // Because the return sits inside the using block, the read-only scope is disposed only
            // after the awaited query finishes.
            using (_dbContextScopeFactory.CreateReadOnly())
                return await _morgueTransactionTypeRepository.GetAllAsync<MorgueTransactionTypeDTO>(serviceHeader);
        }

        public async Task<PageCollectionInfo<MorgueTransactionTypeDTO>> FindMorgueTransactionTypesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = MorgueTransactionTypeSpecifications.DefaultSpec();
                // A fixed sort column gives the pages a defined order; the text search overload
                // below uses the same column.
                var sortedBy = new List<string>() { "SequentialId" };
                return await _morgueTransactionTypeRepository.AllMatchingPagedAsync<MorgueTransactionTypeDTO>(spec, pageIndex, pageSize, sortedBy, true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<MorgueTransactionTypeDTO>> FindMorgueTransactionTypesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Paging and sorting match the overload above; only the specification changes to
                // one built from the search text.
                var spec = MorgueTransactionTypeSpecifications.FullText(text);
                var sortedBy = new List<string>() { "SequentialId" };
                return await _morgueTransactionTypeRepository.AllMatchingPagedAsync<MorgueTransactionTypeDTO>(spec, pageIndex, pageSize, sortedBy, true, serviceHeader);
            }
        }

        public async Task<MorgueTransactionTypeDTO> FindMorgueTransactionTypeAsync(Guid morgueTransactionTypeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
                return await _morgueTransactionTypeRepository.GetAsync<MorgueTransactionTypeDTO>(morgueTransactionTypeId, serviceHeader);
        }

        #endregion IMorgueTransactionTypeAppService Members
    }
}
