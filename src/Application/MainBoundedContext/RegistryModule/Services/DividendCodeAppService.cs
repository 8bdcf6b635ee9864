/*
 * Creates, updates and looks up dividend codes by turning DTOs into DividendCode entities through
 * DividendCodeFactory and projecting entities back to DividendCodeDTO. Each write opens a scope
 * from the context-scope factory, stages the change on the repository and commits it with the
 * scope's SaveChangesAsync. A write succeeds only when that save reports more than zero changes.
 * Reads open a read-only scope instead. A null DTO yields null or false rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain.MainBoundedContext.RegistryModule.Aggregates.DividendCodeAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.Seedwork.Specification;
using Application.MainBoundedContext.DTO.Extensions;


namespace Application.MainBoundedContext.RegistryModule.Services
{
    public class DividendCodeAppService : IDividendCodeAppService
    {
        #region Private Fields

        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<DividendCode> _dividendCodeRepository;

        #endregion Private Fields

        #region Public Constructor

        /// <summary>
        /// Both dependencies are checked here, so later methods use them without null tests; the
        /// repository parameter holds DividendCode entities despite its name.
        /// </summary>
        public DividendCodeAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<DividendCode> dividendCodeDTORepository)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (dividendCodeDTORepository == null)
            {
                throw new ArgumentNullException("dividendCodeDTORepository");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _dividendCodeRepository = dividendCodeDTORepository;
        }

        #endregion Public Constructor

        #region IDividendCodeAppService Members
        /// <summary>
        /// Returns null for a null DTO or when the save writes nothing; otherwise it returns the
        /// saved entity projected back, so the result shows the entity's state rather than echoing
        /// the incoming DTO.
        /// </summary>
        public async Task<DividendCodeDTO> AddNewDividendCodeAsync(DividendCodeDTO dividendCodeDTO, ServiceHeader serviceHeader)
        {
            if (dividendCodeDTO == null)
            {
                return null;
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Only Description and IsLocked are read from the DTO when adding; its other
                // fields do not reach the new entity.
                var dividendCode = DividendCodeFactory.CreateDividendCode(dividendCodeDTO.Description);

                // The lock state is set explicitly in both branches, so the entity's flag always
                // follows the DTO whatever the factory's default is.
                if (dividendCodeDTO.IsLocked)
                {
                    dividendCode.Lock();
                }
                else
                {
                    dividendCode.UnLock();
                }

                _dividendCodeRepository.Add(dividendCode, serviceHeader);

                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0
            ? dividendCode.ProjectedAs<DividendCodeDTO>()
            : null;
            }
        }

        /// <summary>
        /// Builds a fresh entity from the DTO and merges it into the stored one inside a single
        /// scope. If no entity has the DTO's Id, no merge is staged before the save, and the save
        /// count decides the result.
        /// </summary>
        public async Task<bool> UpdateDividendCodeAsync(DividendCodeDTO dividendCodeDTO, ServiceHeader serviceHeader)
        {
            if (dividendCodeDTO == null)
            {
                return false;
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var toBeUpdateDividendCode = await _dividendCodeRepository.GetAsync(dividendCodeDTO.Id, serviceHeader);
                if (toBeUpdateDividendCode != null)
                {
                    var updates = DividendCodeFactory.CreateDividendCode(dividendCodeDTO.Description);

                    if (dividendCodeDTO.IsLocked)
                    {
                        updates.Lock();
                    }
                    else
                    {
                        updates.UnLock();
                    }

                    // Copying the stored Code onto the update entity makes the merge keep the
                    // existing code instead of whatever the factory put on the new instance.
                    updates.Code = toBeUpdateDividendCode.Code;

                    _dividendCodeRepository.Merge(toBeUpdateDividendCode, updates, serviceHeader);
                }

                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        /// <summary>
        /// Pages through dividend codes matching DividendCodeFullText(text), ordered by
        /// SequentialId with true passed as the repository's sort flag. Returns null when the
        /// repository returns no page result.
        /// </summary>
        public async Task<PageCollectionInfo<DividendCodeDTO>> FindDividendCodesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = DividendCodeSpecifications.DividendCodeFullText(text);

                var orderByPropertyNamesList = new List<string> { "SequentialId" };

                var pagedDividendCodes = await _dividendCodeRepository
                                                    .AllMatchingPagedAsync(specification,
                                                                            pageIndex,
                                                                            pageSize,
                                                                            orderByPropertyNamesList,
                                                                            true,
                                                                            serviceHeader);

                if (pagedDividendCodes != null)
                {
                    // Only the current page is projected; ItemsCount is carried over unchanged
                    // from the repository.
                    var pageCollection = pagedDividendCodes.PageCollection.ProjectedAsCollection<DividendCodeDTO>();
                    var itemsCount = pagedDividendCodes.ItemsCount;

                    return new PageCollectionInfo<DividendCodeDTO>
                    {
                        PageCollection = pageCollection,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Synchronous lookup by id in a read-only scope; returns null when no entity has that id.
        /// </summary>
        public DividendCodeDTO FindDividendCode(Guid dividendCodeId, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
            {
                var dividendCode = _dividendCodeRepository.Get(dividendCodeId, serviceHeader);
                if (dividendCode != null)
                {
                    return dividendCode.ProjectedAs<DividendCodeDTO>();
                }

                return null;
            }
        }


        #endregion IDividendCodeAppService Members
    }
}
