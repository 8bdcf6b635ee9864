/*
 * Manages system module records through a repository, opening a new unit-of-work scope on each
 * call: a writable scope for add, update, seed and toggle, and a read-only scope for lookups. A
 * module's code is treated as its business key. Add refuses a code that is already stored. Update
 * rejects a code held by a different id, using the code lookup, which opens and closes its own
 * read-only scope before the write scope starts. Lookups hand back DTO projections from the
 * repository, and writes are committed by the scope's SaveChangesAsync rather than by the
 * repository.
 */
namespace Application.MainBoundedContext.AdministrationModule.Services
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.AdministrationModule;
    using Application.MainBoundedContext.DTO.Extensions;
    using Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemModuleAgg;
    using Domain.Seedwork.Specification;
    using Infrastructure.Crosscutting.Framework.Utils;
    using Domain.Seedwork;
    using Valrezo.EntityFramework.Interfaces;

    #endregion
    /// <summary>
    /// 	<para>
    /// 		(SystemModuleAppService app service implements)
    /// 	</para>
    /// </summary>
    public class SystemModuleAppService : ISystemModuleAppService
    {
        #region Private and Protected Constant & Fields

        /// <summary>
        /// Every public method makes a scope from this factory and disposes it before returning, so
        /// no scope is shared between calls.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<SystemModule> _systemModuleRepository;

        #endregion

        #region Constructor

        public SystemModuleAppService(IDbContextScopeFactory dbContextScopeFactory,
                                      IRepository<SystemModule> systemModuleRepository)
        {
            // Both dependencies are checked here so that a missing one fails when the service is
            // built, not on its first call.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (systemModuleRepository == null)
                throw new ArgumentNullException("systemModuleRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _systemModuleRepository = systemModuleRepository;
        }

        #endregion

        #region ISystemModuleAppService Members

        /// <summary>
        /// A null result means either a null argument or an existing module with the same code;
        /// nothing is saved in either case, so callers cannot tell the two apart.
        /// </summary>
        public async Task<SystemModuleDTO> AddNewSystemModuleAsync(SystemModuleDTO systemModuleDTO, ServiceHeader serviceHeader)
        {
            if (systemModuleDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var specification = SystemModuleSpecifications.Code(systemModuleDTO.Code);
                // The duplicate check and the add run in the same scope; for example, if code 5 is
                // already stored, count is 1 and the method returns null without adding anything.
                var count = _systemModuleRepository.AllMatchingCount(specification, serviceHeader);
                if (count == 0)
                {
                    var systemModule = SystemModuleFactory.CreateSystemModule(systemModuleDTO.Code, systemModuleDTO.Description);
                    // The factory takes only code and description, so the lock state from the DTO
                    // is applied afterwards.
                    if (systemModuleDTO.IsLocked)
                        systemModule.Lock();
                    else
                        systemModule.UnLock();
                    _systemModuleRepository.Add(systemModule, serviceHeader);
                    await scope.SaveChangesAsync(serviceHeader);
                    return systemModule.ProjectedAs<SystemModuleDTO>();
                }
                else
                {
                    return null;
                }
            }
        }

        public async Task<bool> UpdateSystemModuleAsync(SystemModuleDTO systemModuleDTO, ServiceHeader serviceHeader)
        {
            if (systemModuleDTO == null)
                return false;
            // A match with the same id is allowed, so saving a module under its own code passes;
            // no match at all also passes.
            var findResult = await FindSystemModuleAsync(systemModuleDTO.Code, serviceHeader);
            if (findResult != null)
            {
                if (!findResult.Id.Equals(systemModuleDTO.Id))
                    throw new InvalidOperationException("The specified code already exists!");
            }
            using (var scope = _dbContextScopeFactory.Create())
            {
                // With no module under this id nothing is merged, and the result then depends only
                // on what the save reports.
                var sourceModule = await _systemModuleRepository.GetAsync(systemModuleDTO.Id, serviceHeader);
                if (sourceModule != null)
                {
                    // A fresh entity carries the DTO's code, description and lock state, and Merge
                    // receives it together with the loaded one.
                    var targetModule = SystemModuleFactory.CreateSystemModule(systemModuleDTO.Code, systemModuleDTO.Description);
                    if (systemModuleDTO.IsLocked)
                        targetModule.Lock();
                    else
                        targetModule.UnLock();

                    _systemModuleRepository.Merge(sourceModule, targetModule, serviceHeader);
                }
                // True only when the save reports more than zero affected rows.
                return (await scope.SaveChangesAsync(serviceHeader) > 0);
            }
        }

        public async Task<SystemModuleDTO> FindSystemModuleAsync(int code, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = SystemModuleSpecifications.Code(code);
                var result = await _systemModuleRepository.AllMatchingAsync<SystemModuleDTO>(specification, serviceHeader);
                // Returns the first module matching the code, or null when there is none.
                return result != null && result.Any() ? result.FirstOrDefault() : null;
            }
        }

        public async Task<List<int>> FindActiveSystemModuleCodesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = SystemModuleSpecifications.IsActive();
                var result = await _systemModuleRepository.AllMatchingAsync<SystemModuleDTO>(specification, serviceHeader);
                // An empty list is returned instead of null when no module is active, so callers
                // can enumerate the result directly.
                return result != null && result.Any() ? result.Select(x => x.Code).ToList() : new List<int>();
            }
        }

        public async Task<List<SystemModuleDTO>> FindActiveSystemModulesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = SystemModuleSpecifications.IsActive();
                return await _systemModuleRepository.AllMatchingAsync<SystemModuleDTO>(specification, serviceHeader);
            }
        }

        public async Task<SystemModuleDTO> FindSystemModuleAsync(Guid systemModuleId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return await _systemModuleRepository.GetAsync<SystemModuleDTO>(systemModuleId, serviceHeader);
            }
        }

        public async Task<List<SystemModuleDTO>> FindSystemModulesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return await _systemModuleRepository.GetAllAsync<SystemModuleDTO>(serviceHeader);
            }
        }

        public async Task<List<SystemModuleDTO>> FindSystemModulesAsync(string text, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = SystemModuleSpecifications.FullText(text);
                return await _systemModuleRepository.AllMatchingAsync<SystemModuleDTO>(specification, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<SystemModuleDTO>> FindSystemModulesAsync(string text, int pageIndex, int pageSize,
                                                                                      ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = SystemModuleSpecifications.FullText(text);
                // Pages are ordered by SequentialId, and pageIndex and pageSize go to the
                // repository unchanged.
                var sortingPropertyNameList = new List<string> { "SequentialId" };
                return await _systemModuleRepository.AllMatchingPagedAsync<SystemModuleDTO>(specification, pageIndex, pageSize, sortingPropertyNameList, true, serviceHeader);
            }
        }

        public async Task<bool> SeedSystemModulesAsync(ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                // Every row in the table named by the prefix plus the repository's pluralized name
                // is deleted before the adds, so seeding replaces the existing modules instead of
                // merging with them.
                await _systemModuleRepository.DatabaseExecuteSqlCommandAsync(string.Format("DELETE {0}{1}", DefaultSettings.Instance.TablePrefix, _systemModuleRepository.Pluralize()), serviceHeader);

                // One module is created for each ModuleCode value, with the enum's numeric value
                // as its code and GetDescription supplying its description; all of them are saved
                // together below.
                var moduleValues = new List<ModuleCode>((ModuleCode[])Enum.GetValues(typeof(ModuleCode)));
                foreach (var item in moduleValues)
                {
                    var systemModule = SystemModuleFactory.CreateSystemModule((int)item, item.GetDescription());
                    _systemModuleRepository.Add(systemModule, serviceHeader);
                }
                var affectedRows = await scope.SaveChangesAsync(serviceHeader);
                // Any non-negative count, zero included, yields true.
                return (affectedRows >= 0);
            }
        }

        /// <summary>
        /// Each listed module's stored lock state is flipped, and the DTO's own IsLocked value is
        /// ignored. Ids with no stored module are skipped. A null or empty list returns false
        /// without opening a scope.
        /// </summary>
        public async Task<bool> ToggleSystemModules(List<SystemModuleDTO> systemModuleDTOs, ServiceHeader serviceHeader)
        {
            var result = false;
            if (systemModuleDTOs != null && systemModuleDTOs.Any())
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    foreach (var item in systemModuleDTOs)
                    {
                        var systemModule = _systemModuleRepository.Get(item.Id, serviceHeader);
                        if (systemModule == null)
                            continue;
                        if (systemModule.IsLocked)
                        {
                            systemModule.UnLock();
                        }
                        else
                        {
                            systemModule.Lock();
                        }
                    }
                    // As with seeding, any non-negative count returns true, even when every id was
                    // skipped and nothing changed.
                    result = (await scope.SaveChangesAsync(serviceHeader) >= 0);
                }
            }
            return result;
        }

        #endregion
    }
}
