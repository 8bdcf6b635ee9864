/*
 * Exposes create, read, paged search and update operations for risk register records, turning DTOs
 * into domain entities and back again. Each method opens its own database context scope from the
 * injected factory and disposes it on return: a writable scope for add and update, a read-only one
 * for the lookups. Writes validate the DTO, build an entity through RiskRegisterFactory, pass it
 * to the repository with the service header, and commit through SaveChangesAsync on the scope.
 * Reads fetch entities through the repository and project them to RiskRegisterDTO. Single and
 * unpaged lookups return null when nothing is found.
 */
namespace Application.MainBoundedContext.AdministrationModule.Services
{
    using Domain.MainBoundedContext.AdministrationModule.Aggregates.RiskRegisterAgg;
    using Domain.Seedwork;
    using DTO;
    using DTO.AdministrationModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using Valrezo.EntityFramework.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using DTO.Extensions;

    
    /// <summary>
    /// Keeps no per-call state in fields; each unit of work lives in the scope its method creates.
    /// </summary>
    public class RiskRegisterAppService : IRiskRegisterAppService
    {
        /// <summary>
        /// Supplies the scopes that bound each method's database work; commits go through the
        /// scope, not through the repository.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<RiskRegister> _riskRegisterRepository;

        /// <summary>
        /// Throws ArgumentNullException on either null dependency, so the methods below never need
        /// to check the fields.
        /// </summary>
        public RiskRegisterAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<RiskRegister> riskRegisterRepository)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (riskRegisterRepository == null)
            {
                throw new ArgumentNullException("riskRegisterRepository");
            }
            _dbContextScopeFactory = dbContextScopeFactory;
            _riskRegisterRepository = riskRegisterRepository;
        }

        /// <summary>
        /// Returns null for a null DTO without opening a scope. Throws InvalidOperationException
        /// with every validation message joined by newlines when the DTO has errors. Otherwise it
        /// returns the new entity projected back to a DTO, so the caller gets the entity's values
        /// rather than its own input.
        /// </summary>
        public async Task<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO> AddRiskRegisterAsync(Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO riskRegisterDTO, ServiceHeader serviceHeader)
        {
            if (riskRegisterDTO == null)
                return null;
            // The HasErrors check on the next line relies on ValidateAll having just run on this
            // DTO.
            riskRegisterDTO.ValidateAll();
            if (riskRegisterDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, riskRegisterDTO.ErrorMessages));
            using (var scope = _dbContextScopeFactory.Create())
            {
                // Only the eight descriptive fields go to the factory; any Id on the incoming DTO
                // is not used here.
                var riskRegister = RiskRegisterFactory.CreateRiskRegister(riskRegisterDTO.Description, riskRegisterDTO.Owner, riskRegisterDTO.Mitigation, riskRegisterDTO.Remarks, riskRegisterDTO.OccurrenceDate, riskRegisterDTO.Frequency, riskRegisterDTO.Impact, riskRegisterDTO.Severity);

                _riskRegisterRepository.Add(riskRegister, serviceHeader);
                // Projection happens only after SaveChangesAsync completes. A result of zero still
                // counts as success, so only a negative result yields null.
                return await scope.SaveChangesAsync(serviceHeader) >= 0
                    ? riskRegister.ProjectedAs<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO>()
                    : null;
            }
        }

        /// <summary>
        /// An empty Guid returns null without opening a scope, and a record that is not found also
        /// yields null.
        /// </summary>
        public async Task<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO> FindRiskRegisterAsync(Guid riskRegisterId, ServiceHeader serviceHeader)
        {
            if (riskRegisterId == Guid.Empty)
                return null;
            // Not tracked because is only to read.
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var riskRegister = await _riskRegisterRepository.GetAsync(riskRegisterId, serviceHeader);
                if (riskRegister != null)
                {
                    return riskRegister.ProjectedAs<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO>();
                }
                return null;
            }
        }
        /// <summary>
        /// Returns null both when the repository returns null and when it returns no rows, so
        /// callers must handle null rather than an empty list.
        /// </summary>
        public async Task<List<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO>> FindRiskRegistersAsync(ServiceHeader serviceHeader)
        {
            // Not tracked because is only to read.
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var riskRegisters = await _riskRegisterRepository.GetAllAsync(serviceHeader);
                if (riskRegisters != null && riskRegisters.Any())
                {
                    return riskRegisters.ProjectedAsCollection<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO>();
                }
                return null;
            };
        }
        /// <summary>
        /// pageIndex and pageSize go straight to the repository with no range checks. The result
        /// pairs the projected page with the repository's ItemsCount.
        /// </summary>
        public async Task<PageCollectionInfo<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO>> FindRiskRegistersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // Not tracked because is only to read.
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = RiskRegisterSpecifications.DefaultSpec();
                // SequentialId is passed to AllMatchingPagedAsync in the includes list, together
                // with the true argument, exactly as in the text search overload below.
                List<string> includes = new List<string> { "SequentialId" };
                PageCollectionInfo<RiskRegister> pageCollectionInfo = await _riskRegisterRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, includes, true, serviceHeader);
                if (pageCollectionInfo != null)
                {
                    var riskRegistersDTOCollection = pageCollectionInfo.PageCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO>();

                    // ItemsCount is copied as is from the entity page into the DTO page.
                    var itemsCount = pageCollectionInfo.ItemsCount;

                    PageCollectionInfo<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO> pageResult = new PageCollectionInfo<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO>
                    {
                        PageCollection = riskRegistersDTOCollection,
                        ItemsCount = itemsCount
                    };
                    return pageResult;
                }
                return null;
            }
        }

        /// <summary>
        /// Follows the same paging path as the overload above and differs only in how the
        /// specification is chosen.
        /// </summary>
        public async Task<PageCollectionInfo<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO>> FindRiskRegistersAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // Not tracked because is only to read.
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                // Null, empty or whitespace-only text falls back to DefaultSpec, so a text of "  "
                // returns the same page as the unfiltered overload. Any other text goes to
                // FullText as given, without trimming.
                var specification = string.IsNullOrWhiteSpace(text) ? RiskRegisterSpecifications.DefaultSpec() : RiskRegisterSpecifications.FullText(text);

                List<string> includes = new List<string> { "SequentialId" };
                PageCollectionInfo<RiskRegister> pageCollectionInfo = await _riskRegisterRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, includes, true, serviceHeader);
                if (pageCollectionInfo != null)
                {
                    var riskRegistersDTOCollection = pageCollectionInfo.PageCollection.ProjectedAsCollection<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO>();

                    var itemsCount = pageCollectionInfo.ItemsCount;

                    PageCollectionInfo<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO> pageResult = new PageCollectionInfo<Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO>
                    {
                        PageCollection = riskRegistersDTOCollection,
                        ItemsCount = itemsCount
                    };
                    return pageResult;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns false for a null DTO or for an Id with no stored record. Throws on validation
        /// errors, as the add path does. Otherwise it reports whether the save returned zero or
        /// more.
        /// </summary>
        public async Task<bool> UpdateRiskRegisterAsync(Application.MainBoundedContext.DTO.AdministrationModule.RiskRegisterDTO riskRegisterDTO, ServiceHeader serviceHeader)
        {
            if (riskRegisterDTO == null)
                return false;
            riskRegisterDTO.ValidateAll();
            if (riskRegisterDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, riskRegisterDTO.ErrorMessages));
            using (var scope = _dbContextScopeFactory.Create())
            {
                // The lookup runs inside the writable scope, and the entity it loads is the target
                // handed to Merge before the scope saves.
                var riskRegister = await _riskRegisterRepository.GetAsync(riskRegisterDTO.Id, serviceHeader);
                if (riskRegister != null)
                {
                    // A fresh entity is built from the DTO only to carry the new values. Merge
                    // takes the stored entity first and this one second, so the order of the two
                    // arguments matters.
                    var riskRegisterUpdated = RiskRegisterFactory.CreateRiskRegister(riskRegisterDTO.Description, riskRegisterDTO.Owner, riskRegisterDTO.Mitigation, riskRegisterDTO.Remarks, riskRegisterDTO.OccurrenceDate, riskRegisterDTO.Frequency, riskRegisterDTO.Impact, riskRegisterDTO.Severity);
                    _riskRegisterRepository.Merge(riskRegister, riskRegisterUpdated, serviceHeader);
                    return await scope.SaveChangesAsync(serviceHeader) >= 0;
                }
                return false;
            }
        }
    }
}
