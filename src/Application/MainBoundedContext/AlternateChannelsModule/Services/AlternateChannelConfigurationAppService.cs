/*
 * Stores and applies alternate-channel settings at three levels: one configuration per channel
 * type (description, lock flag, daily limit), entries under it per transaction type, and overrides
 * per individual alternate channel. Queries run inside read-only scopes from the scope factory;
 * each write method opens a writable scope, stages adds, removes and edits through the
 * repositories, and commits them together with one SaveChangesAsync. Configurations looked up by
 * type can come from the shared cache, and the upsert method removes the matching cache key so
 * later cached reads reload. The two check methods read these levels in a fixed order to allow or
 * refuse a transaction and to test a daily total against a limit.
 */
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using LazyCache;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationEntryAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationEntryOverrideAgg;
using Domain.Seedwork;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.AccountsModule.Services;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
    /// <summary>
    /// Application service over the configuration, entry and override repositories; it keeps no
    /// mutable state of its own besides what the injected cache holds.
    /// </summary>
    public class AlternateChannelConfigurationAppService : IAlternateChannelConfigurationAppService
    {
        /// <summary>
        /// Every public method that touches data opens a scope from here: CreateReadOnly for
        /// lookups and Create for changes, which are only persisted when that scope's
        /// SaveChangesAsync runs.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        private readonly IRepository<AlternateChannelConfiguration> _alternateChannelConfigurationRepository;

        /// <summary>
        /// Entries belong to a configuration and are found by the configuration's Id or by a
        /// channel type plus transaction type.
        /// </summary>
        private readonly IRepository<AlternateChannelConfigurationEntry> _alternateChannelConfigurationEntryRepository;

        /// <summary>
        /// Overrides are keyed by an individual alternate channel's Id rather than by a
        /// configuration, so they apply to one channel only.
        /// </summary>
        private readonly IRepository<AlternateChannelConfigurationEntryOverride> _alternateChannelConfigurationEntryOverrideRepository;

        /// <summary>
        /// Used only to resolve a channel from a card number and type before the override lookup in
        /// IsAlternateChannelTransactionEnabledAsync.
        /// </summary>
        private readonly IAlternateChannelAppService _alternateChannelAppService;

        /// <summary>
        /// Used only to total today's account transactions in IsAlternateChannelDailyLimitValid.
        /// </summary>
        private readonly IJournalEntryAppService _journalEntryAppService;

        /// <summary>
        /// Holds configuration DTOs under keys of the form
        /// "{ApplicationDomainName}_AlternateChannelConfiguration_{type}"; the same format is built
        /// in FindCachedAlternateChannelConfiguration and in the upsert, and the two must stay
        /// identical for invalidation to reach the cached entry.
        /// </summary>
        private readonly IAppCache _appCache;
        #region Constructor

        public AlternateChannelConfigurationAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<AlternateChannelConfiguration> alternateChannelConfigurationRepository,
            IRepository<AlternateChannelConfigurationEntry> alternateChannelConfigurationEntryRepository,
            IRepository<AlternateChannelConfigurationEntryOverride> alternateChannelConfigurationEntryOverrideRepository,
            IAlternateChannelAppService alternateChannelAppService,
            IJournalEntryAppService journalEntryAppService,
            IAppCache appCache)
        {
            // Each dependency is checked in turn and a null one throws ArgumentNullException
            // naming that parameter, so a service built without its collaborators fails at
            // construction instead of at first use.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (alternateChannelConfigurationRepository == null)
                throw new ArgumentNullException("alternateChannelConfigurationRepository");
            if (alternateChannelConfigurationEntryRepository == null)
                throw new ArgumentNullException("alternateChannelConfigurationEntryRepository");
            if (alternateChannelConfigurationEntryOverrideRepository == null)
                throw new ArgumentNullException("alternateChannelConfigurationEntryOverrideRepository");
            if (alternateChannelAppService == null)
                throw new ArgumentNullException("alternateChannelAppService");
            if (appCache == null)
                throw new ArgumentNullException("appCache");
            if (journalEntryAppService == null)
                throw new ArgumentNullException("journalEntryAppService");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._alternateChannelConfigurationRepository = alternateChannelConfigurationRepository;
            this._alternateChannelConfigurationEntryRepository = alternateChannelConfigurationEntryRepository;
            this._alternateChannelConfigurationEntryOverrideRepository = alternateChannelConfigurationEntryOverrideRepository;
            this._alternateChannelAppService = alternateChannelAppService;
            this._journalEntryAppService = journalEntryAppService;
            this._appCache = appCache;
        }
        #endregion

        /// <summary>
        /// Loads a configuration by its Id; a null result from the repository is passed back as
        /// null instead of being projected.
        /// </summary>
        public async Task<AlternateChannelConfigurationDTO> FindAlternateChannelConfigurationAsync(Guid alternateChannelConfigurationId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var alternateChannelConfiguration = await _alternateChannelConfigurationRepository.GetAsync(alternateChannelConfigurationId, serviceHeader);
                return alternateChannelConfiguration != null ? alternateChannelConfiguration.ProjectedAs<AlternateChannelConfigurationDTO>() : null;
            }
        }

        /// <summary>
        /// Returns the first configuration whose type matches; a null or empty result gives null.
        /// If several rows share a type, only the first one returned by the repository is used.
        /// </summary>
        public async Task<AlternateChannelConfigurationDTO> FindAlternateChannelConfigurationAsync(short type, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AlternateChannelConfigurationSpecifications
                    .AlternateChannelConfiguration(type);

                var alternateChannelConfigurations = await _alternateChannelConfigurationRepository
                    .AllMatchingAsync(specification, serviceHeader);

                if (alternateChannelConfigurations != null && alternateChannelConfigurations.Any())
                {
                    return alternateChannelConfigurations
                        .FirstOrDefault()
                        .ProjectedAs<AlternateChannelConfigurationDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Synchronous twin of the async lookup by type, with the same first-match and null rules;
        /// it exists so the cache factory below and the synchronous callers can use it without
        /// awaiting.
        /// </summary>
        public AlternateChannelConfigurationDTO FindAlternateChannelConfiguration(short type, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AlternateChannelConfigurationSpecifications
                    .AlternateChannelConfiguration(type);

                var alternateChannelConfigurations = _alternateChannelConfigurationRepository
                    .AllMatching(specification, serviceHeader);

                if (alternateChannelConfigurations != null && alternateChannelConfigurations.Any())
                {
                    return alternateChannelConfigurations
                        .FirstOrDefault()
                        .ProjectedAs<AlternateChannelConfigurationDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Reads through the cache: on a miss the factory runs the synchronous lookup and its
        /// result is stored under the domain-and-type key. For example domain "Main" and type 3
        /// give the key "Main_AlternateChannelConfiguration_3", so equal types in different
        /// application domains never share an entry.
        /// </summary>
        public AlternateChannelConfigurationDTO FindCachedAlternateChannelConfiguration(short type, ServiceHeader serviceHeader)
        {
            return _appCache.GetOrAdd(String.Format("{0}_AlternateChannelConfiguration_{1}", serviceHeader.ApplicationDomainName, type), () =>
            {
                return FindAlternateChannelConfiguration(type, serviceHeader);
            });
        }

        /// <summary>
        /// Returns one page of configurations matching the free-text filter, sorted by
        /// SequentialId, with ItemsCount carrying the total match count from the repository rather
        /// than the size of this page.
        /// </summary>
        public async Task<PageCollectionInfo<AlternateChannelConfigurationDTO>> FindAlternateChannelConfigurations(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AlternateChannelConfigurationSpecifications
                    .AlternateChannelConfigurationFullText(text);

                var sortExpression = new List<string>() { "SequentialId" };

                var pageOfAlternateChannelConfigurations = await _alternateChannelConfigurationRepository
                    .AllMatchingPagedAsync(
                        specification, pageIndex, pageSize, sortExpression, true, serviceHeader);

                // A null page from the repository yields null to the caller instead of an empty
                // PageCollectionInfo.
                if (pageOfAlternateChannelConfigurations != null)
                {
                    var alternateChannelConfigurationsDTOs = pageOfAlternateChannelConfigurations.PageCollection.ProjectedAsCollection<AlternateChannelConfigurationDTO>();
                    var totalCount = pageOfAlternateChannelConfigurations.ItemsCount;

                    var pageCollectionInfo = new PageCollectionInfo<AlternateChannelConfigurationDTO>()
                    {
                        PageCollection = alternateChannelConfigurationsDTOs,
                        ItemsCount = totalCount
                    };
                    return pageCollectionInfo;
                }

                return null;
            }
        }

        /// <summary>
        /// Lists all entries of one configuration; an empty result is returned as null, not as an
        /// empty list, so callers must test for null before using the list.
        /// </summary>
        public async Task<List<AlternateChannelConfigurationEntryDTO>> FindAlternateChannelConfigurationEntriesAsync(Guid alternateChannelConfigurationId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AlternateChannelConfigurationEntrySpecifications
                    .AlternateChannelConfigurationEntry(alternateChannelConfigurationId);

                var alternateChannelConfigurationEntrys = await _alternateChannelConfigurationEntryRepository
                    .AllMatchingAsync(specification, serviceHeader);

                return alternateChannelConfigurationEntrys != null && alternateChannelConfigurationEntrys.Any() ? alternateChannelConfigurationEntrys.ProjectedAsCollection<AlternateChannelConfigurationEntryDTO>() : null;
            }
        }

        /// <summary>
        /// Flips IsLocked on one entry and commits. When the Id is not found nothing is changed,
        /// but the save still runs, so the result reflects only the save's returned count.
        /// </summary>
        public async Task<bool> ToggleAlternateChannelConfigurationEntryAsync(Guid alternateChannelConfigurationEntryId, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var alternateChannelConfigurationEntry = await _alternateChannelConfigurationEntryRepository.GetAsync(alternateChannelConfigurationEntryId, serviceHeader);
                if (alternateChannelConfigurationEntry != null)
                {
                    alternateChannelConfigurationEntry.IsLocked = !alternateChannelConfigurationEntry.IsLocked;
                }
                // Any count of zero or more counts as success, so a save that changed nothing
                // still returns true.
                return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Same toggle-and-save pattern as the entry toggle, applied to a per-channel override; an
        /// unknown Id again leaves data unchanged and the result depends only on the save count.
        /// </summary>
        public async Task<bool> ToggleAlternateChannelConfigurationEntryOverrideAsync(Guid alternateChannelConfigurationEntryOverrideId, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var alternateChannelConfigurationEntryOverride = await _alternateChannelConfigurationEntryOverrideRepository.GetAsync(alternateChannelConfigurationEntryOverrideId, serviceHeader);
                if (alternateChannelConfigurationEntryOverride != null)
                {
                    alternateChannelConfigurationEntryOverride.IsLocked = !alternateChannelConfigurationEntryOverride.IsLocked;
                }
                return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Upserts the configuration for the DTO's Type: existing rows of that type get the DTO's
        /// description, lock flag and daily limit, otherwise a new configuration is created and
        /// added. The returned DTO is projected before saving, and null is returned only when the
        /// save count is negative.
        /// </summary>
        public async Task<AlternateChannelConfigurationDTO> UpdateAlternateChannelConfigurationAsync(AlternateChannelConfigurationDTO alternateChannelConfigurationDTO, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                AlternateChannelConfigurationDTO newAlternateChannelConfigurationDTO = null;

                var specification = AlternateChannelConfigurationSpecifications
                    .AlternateChannelConfiguration(alternateChannelConfigurationDTO.Type);

                var alternateChannelConfigurations = await _alternateChannelConfigurationRepository.AllMatchingAsync(specification, serviceHeader);
                if (alternateChannelConfigurations != null && alternateChannelConfigurations.Any())
                {
                    // Every row matching the type is overwritten, and
                    // newAlternateChannelConfigurationDTO ends up holding the projection of the
                    // last one visited, so with two matching rows the caller sees the second.
                    foreach (var alternateChannelConfiguration in alternateChannelConfigurations)
                    {
                        // Each match is fetched again by its Id inside this writable scope, and
                        // that fetched instance is the one whose properties are set.
                        var alternateChannelConfigurationLocal = await _alternateChannelConfigurationRepository.GetAsync(alternateChannelConfiguration.Id, serviceHeader);
                        alternateChannelConfigurationLocal.Description = alternateChannelConfigurationDTO.Description;
                        alternateChannelConfigurationLocal.IsLocked = alternateChannelConfigurationDTO.IsLocked;
                        alternateChannelConfigurationLocal.DailyLimit = alternateChannelConfigurationDTO.DailyLimit;
                        // String.Format turns a null user name into an empty string, so both null
                        // and "" fall back to the literal "___SYS___"; any other name is written
                        // as-is.
                        alternateChannelConfigurationLocal.ModifiedBy = String.Format("{0}", serviceHeader.ApplicationUserName).Length == 0 ? "___SYS___" : serviceHeader.ApplicationUserName;
                        // DateTime.Now records local server time, not UTC.
                        alternateChannelConfigurationLocal.ModifiedDate = DateTime.Now;

                        newAlternateChannelConfigurationDTO = alternateChannelConfigurationLocal.ProjectedAs<AlternateChannelConfigurationDTO>();
                    }
                }
                else
                {
                    // Only reached when no row has this type; the factory builds the entity from
                    // the DTO's four values, and Add stages it for the save below.
                    var alternateChannelConfiguration = AlternateChannelConfigurationFactory
                        .CreateAlternateChannelConfiguration(
                            alternateChannelConfigurationDTO.Description,
                            alternateChannelConfigurationDTO.Type,
                            alternateChannelConfigurationDTO.IsLocked,
                            alternateChannelConfigurationDTO.DailyLimit
                            );
                    _alternateChannelConfigurationRepository.Add(alternateChannelConfiguration, serviceHeader);

                    newAlternateChannelConfigurationDTO = alternateChannelConfiguration.ProjectedAs<AlternateChannelConfigurationDTO>();
                }

                // Drops the cached configuration for this domain and type so the next
                // FindCachedAlternateChannelConfiguration reloads it. The key is removed before
                // the save runs, so it is cleared even when the save then throws.
                this._appCache.Remove(String.Format("{0}_AlternateChannelConfiguration_{1}", serviceHeader.ApplicationDomainName, newAlternateChannelConfigurationDTO.Type));

                return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0 ? newAlternateChannelConfigurationDTO : null;
            }
        }

        /// <summary>
        /// Runs the configuration upsert first and, only if it returned a DTO and the entry list is
        /// non-empty, replaces that configuration's entries using the Id from the upsert result.
        /// The two steps use separate scopes and saves, and the returned bool reflects only the
        /// upsert, not the entry replacement.
        /// </summary>
        public async Task<bool> UpdateAlternateChannelConfigurationAsync(AlternateChannelConfigurationDTO alternateChannelConfigurationDTO, List<AlternateChannelConfigurationEntryDTO> alternateChannelConfigurationEntryDTOs, ServiceHeader serviceHeader)
        {
            var result = await UpdateAlternateChannelConfigurationAsync(alternateChannelConfigurationDTO, serviceHeader);
            if (result != null && alternateChannelConfigurationEntryDTOs != null && alternateChannelConfigurationEntryDTOs.Any())
            {
                await UpdateAlternateChannelConfigurationEntriesAsync(result.Id, alternateChannelConfigurationEntryDTOs, serviceHeader);
            }
            return result != null;
        }

        /// <summary>
        /// Replaces the whole entry set of a configuration: every existing entry is removed and
        /// each DTO becomes a new entry, and removals and additions are committed together in one
        /// save. A null or empty list therefore deletes all entries and adds none.
        /// </summary>
        public async Task<bool> UpdateAlternateChannelConfigurationEntriesAsync(Guid alternateChannelConfigurationId, List<AlternateChannelConfigurationEntryDTO> alternateChannelConfigurationEntryDTOs, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Clean all
                var specification = AlternateChannelConfigurationEntrySpecifications
                    .AlternateChannelConfigurationEntry(alternateChannelConfigurationId);

                var alternateChannelConfigurationEntries = await _alternateChannelConfigurationEntryRepository.AllMatchingAsync(specification, serviceHeader);
                if (alternateChannelConfigurationEntries != null && alternateChannelConfigurationEntries.Any())
                {
                    foreach (var alternateChannelConfigurationEntry in alternateChannelConfigurationEntries)
                    {
                        // Each matched entry is reloaded by Id in this writable scope and that
                        // instance is passed to Remove.
                        var alternateChannelConfigurationEntryLocal = await _alternateChannelConfigurationEntryRepository.GetAsync(alternateChannelConfigurationEntry.Id, serviceHeader);
                        _alternateChannelConfigurationEntryRepository.Remove(alternateChannelConfigurationEntryLocal, serviceHeader);
                    }
                }

                // Update configurations
                if (alternateChannelConfigurationEntryDTOs != null && alternateChannelConfigurationEntryDTOs.Any())
                {
                    // New entries take the configuration Id from the parameter, not from the DTOs,
                    // and copy only TransactionType, Limit and IsLocked; the DTO list is not
                    // checked for repeated transaction types.
                    foreach (var alternateChannelConfigurationEntryDTO in alternateChannelConfigurationEntryDTOs)
                    {
                        var alternateChannelConfigurationEntry = AlternateChannelConfigurationEntryFactory.CreateAlternateChannelConfigurationEntry(
                            alternateChannelConfigurationId,
                            alternateChannelConfigurationEntryDTO.TransactionType,
                            alternateChannelConfigurationEntryDTO.Limit,
                            alternateChannelConfigurationEntryDTO.IsLocked
                            );

                        _alternateChannelConfigurationEntryRepository.Add(alternateChannelConfigurationEntry, serviceHeader);
                    }
                }

                return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Adds a single entry to a configuration, refusing a transaction type that the
        /// configuration already has. A null DTO adds nothing, but the save still runs and its
        /// count decides the result.
        /// </summary>
        public async Task<bool> UpdateAlternateChannelConfigurationEntryAsync(Guid alternateChannelConfigurationId, AlternateChannelConfigurationEntryDTO alternateChannelConfigurationEntryDTO, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                if (alternateChannelConfigurationEntryDTO != null)
                {
                    var alternateChannelConfigurationEntry = AlternateChannelConfigurationEntryFactory.CreateAlternateChannelConfigurationEntry(
                        alternateChannelConfigurationId,
                        alternateChannelConfigurationEntryDTO.TransactionType,
                        alternateChannelConfigurationEntryDTO.Limit,
                        alternateChannelConfigurationEntryDTO.IsLocked
                        );

                    // The existing entries are read through the public lookup, which opens its own
                    // read-only scope inside this writable one; its null return for an empty
                    // configuration is handled by the null test below.
                    var alternateChannelConfigurationEntryDTOs = await this.FindAlternateChannelConfigurationEntriesAsync(alternateChannelConfigurationId, serviceHeader);
                    if (alternateChannelConfigurationEntryDTOs != null && alternateChannelConfigurationEntryDTOs.Exists(x => x.TransactionType == alternateChannelConfigurationEntryDTO.TransactionType))
                    {
                        // The duplicate check runs before Add, so on this exception the newly
                        // built entity is never staged and nothing is saved.
                        throw new InvalidOperationException("Transaction Type Already Exists");
                    }

                    _alternateChannelConfigurationEntryRepository.Add(alternateChannelConfigurationEntry, serviceHeader);
                }

                return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Deletes one entry by Id. Guid.Empty returns false at once without opening a scope; an
        /// unknown Id skips the remove but still saves, so the result then depends only on the save
        /// count.
        /// </summary>
        public async Task<bool> RemoveAlternateChannelConfigurationEntryAsync(Guid alternateChannelConfigurationEntryId, ServiceHeader serviceHeader)
        {
            if (alternateChannelConfigurationEntryId != Guid.Empty)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    var alternateChannelConfigurationEntry = await _alternateChannelConfigurationEntryRepository.GetAsync(alternateChannelConfigurationEntryId, serviceHeader);
                    if (alternateChannelConfigurationEntry != null)
                    {
                        _alternateChannelConfigurationEntryRepository.Remove(alternateChannelConfigurationEntry, serviceHeader);
                    }

                    return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the entry for a channel type and transaction type and projects the first match; no
        /// match returns null.
        /// </summary>
        public async Task<AlternateChannelConfigurationEntryDTO> FindAlternateChannelConfigurationEntryAsync(short type, short transactionType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AlternateChannelConfigurationEntrySpecifications
                    .AlternateChannelConfigurationEntry(type, transactionType);

                var alternateChannelConfigurations = await _alternateChannelConfigurationEntryRepository
                    .AllMatchingAsync(specification, serviceHeader);

                if (alternateChannelConfigurations != null && alternateChannelConfigurations.Any())
                {
                    return alternateChannelConfigurations
                        .FirstOrDefault()
                        .ProjectedAs<AlternateChannelConfigurationEntryDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Replaces every override of one alternate channel in a single save, following the same
        /// remove-all-then-add pattern as the entry replacement; a null or empty list leaves the
        /// channel with no overrides.
        /// </summary>
        public async Task<bool> UpdateAlternateChannelConfigurationEntryOverridesAsync(Guid alternateChannelId, List<AlternateChannelConfigurationEntryOverrideDTO> alternateChannelConfigurationEntryOverrideDTOs, ServiceHeader serviceHeader)
        {
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Clean all
                var specification = AlternateChannelConfigurationEntryOverrideSpecifications
                    .AlternateChannelConfigurationEntryOverride(alternateChannelId);

                var alternateChannelConfigurationEntryOverrides = await _alternateChannelConfigurationEntryOverrideRepository.AllMatchingAsync(specification, serviceHeader);
                if (alternateChannelConfigurationEntryOverrides != null && alternateChannelConfigurationEntryOverrides.Any())
                {
                    foreach (var alternateChannelConfigurationEntryOverridelConfigurationEntryOverride in alternateChannelConfigurationEntryOverrides)
                    {
                        var alternateChannelConfigurationEntryOverrideLocal = await _alternateChannelConfigurationEntryOverrideRepository.GetAsync(alternateChannelConfigurationEntryOverridelConfigurationEntryOverride.Id, serviceHeader);
                        _alternateChannelConfigurationEntryOverrideRepository.Remove(alternateChannelConfigurationEntryOverrideLocal, serviceHeader);
                    }
                }

                // Update configurations
                if (alternateChannelConfigurationEntryOverrideDTOs != null && alternateChannelConfigurationEntryOverrideDTOs.Any())
                {
                    foreach (var alternateChannelConfigurationEntryOverrideDTO in alternateChannelConfigurationEntryOverrideDTOs)
                    {
                        // Each new override is tied to the channel Id passed in and copies
                        // TransactionType, Limit and IsLocked from its DTO.
                        var alternateChannelConfigurationEntryOverride = AlternateChannelConfigurationEntryOverrideFactory.CreateAlternateChannelConfigurationEntryOverride(
                            alternateChannelId,
                            alternateChannelConfigurationEntryOverrideDTO.TransactionType,
                            alternateChannelConfigurationEntryOverrideDTO.Limit,
                            alternateChannelConfigurationEntryOverrideDTO.IsLocked
                            );

                        _alternateChannelConfigurationEntryOverrideRepository.Add(alternateChannelConfigurationEntryOverride, serviceHeader);
                    }
                }

                return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Lists the overrides of one channel; as with entries, an empty result comes back as null
        /// rather than an empty list.
        /// </summary>
        public async Task<List<AlternateChannelConfigurationEntryOverrideDTO>> FindAlternateChannelConfigurationEntryOverridesAsync(Guid alternateChannelId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AlternateChannelConfigurationEntryOverrideSpecifications
                    .AlternateChannelConfigurationEntryOverride(alternateChannelId);

                var alternateChannelConfigurationEntryOverrides = await _alternateChannelConfigurationEntryOverrideRepository
                    .AllMatchingAsync(specification, serviceHeader);

                return alternateChannelConfigurationEntryOverrides != null && alternateChannelConfigurationEntryOverrides.Any() ? alternateChannelConfigurationEntryOverrides.ProjectedAsCollection<AlternateChannelConfigurationEntryOverrideDTO>() : null;
            }
        }

        /// <summary>
        /// Looks up an override by channel type and transaction type and returns the first match,
        /// or null if none.
        /// </summary>
        public async Task<AlternateChannelConfigurationEntryOverrideDTO> FindAlternateChannelConfigurationEntryOverrideAsync(short type, short transactionType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationEntryOverrideAgg.AlternateChannelConfigurationEntryOverrideSpecifications
                    .AlternateChannelConfigurationEntryOverride(type, transactionType);

                var alternateChannelConfigurationEntryOverrides = await _alternateChannelConfigurationEntryOverrideRepository
                    .AllMatchingAsync(specification, serviceHeader);

                if (alternateChannelConfigurationEntryOverrides != null && alternateChannelConfigurationEntryOverrides.Any())
                {
                    return alternateChannelConfigurationEntryOverrides
                        .FirstOrDefault()
                        .ProjectedAs<AlternateChannelConfigurationEntryOverrideDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Looks up the override for one specific channel and transaction type; this is the
        /// overload used by the transaction check, and it returns null when there is no match.
        /// </summary>
        public async Task<AlternateChannelConfigurationEntryOverrideDTO> FindAlternateChannelConfigurationEntryOverrideAsync(Guid alternateChannelId, short transactionType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AlternateChannelConfigurationEntryOverrideSpecifications
                    .AlternateChannelConfigurationEntryOverride(alternateChannelId, transactionType);

                var alternateChannelConfigurationEntryOverrides = await _alternateChannelConfigurationEntryOverrideRepository
                    .AllMatchingAsync(specification, serviceHeader);

                if (alternateChannelConfigurationEntryOverrides != null && alternateChannelConfigurationEntryOverrides.Any())
                {
                    return alternateChannelConfigurationEntryOverrides
                        .FirstOrDefault()
                        .ProjectedAs<AlternateChannelConfigurationEntryOverrideDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Decides whether a transaction is allowed by checking levels in order: configuration for
        /// the type, then the channel's override for the transaction type, then the global entry
        /// for that type. The first level that gives an answer wins, and missing settings at every
        /// level end in true.
        /// </summary>
        public async Task<bool> IsAlternateChannelTransactionEnabledAsync(short alternateChannelType, string cardNumber, short transactionType, decimal transactionAmount, ServiceHeader serviceHeader)
        {
            // The configuration is read straight from the repository here, not from the cache, so
            // a change is seen immediately.
            var alternateChannelConfigurationDTO = await this.FindAlternateChannelConfigurationAsync(alternateChannelType, serviceHeader);
            if(alternateChannelConfigurationDTO == null)
            {
                // With no configuration for the channel type nothing restricts the transaction, so
                // it is allowed.
                return true;
            }
            // A locked configuration refuses every transaction of that channel type before any
            // entry or override is consulted.
            if (alternateChannelConfigurationDTO.IsLocked)
            {
                return false;
            }

            // When no channel matches the card number and type, Guid.Empty is used as the channel
            // Id for the override lookup.
            var alternateChannelDTO = this._alternateChannelAppService.FindAlternateChannelByCardNumberAndCardType(cardNumber, alternateChannelType, serviceHeader);
            var alternateChannelConfigurationEntryOverrideDTO = await this.FindAlternateChannelConfigurationEntryOverrideAsync(alternateChannelDTO?.Id ?? Guid.Empty, transactionType, serviceHeader);
            if (alternateChannelConfigurationEntryOverrideDTO != null)
            {
                // An override decides alone: it allows the transaction only if it is unlocked and
                // the amount does not exceed its limit. With Limit 500, an amount of 500 is
                // allowed and 500.01 is refused, even when the global entry would have allowed it.
                return !alternateChannelConfigurationEntryOverrideDTO.IsLocked && transactionAmount <= alternateChannelConfigurationEntryOverrideDTO.Limit;
            }

            // - Ok ler parametrizacao global
            var alternateChannelConfigurationEntryDTO = await this.FindAlternateChannelConfigurationEntryAsync(alternateChannelType, transactionType, serviceHeader);
            // Without an override the global entry for the channel type and transaction type
            // applies with the same unlocked and amount-at-or-under-limit rule.
            if (alternateChannelConfigurationEntryDTO != null)
            {
                return !alternateChannelConfigurationEntryDTO.IsLocked && transactionAmount <= alternateChannelConfigurationEntryDTO.Limit;
            }

            // No override and no entry for this transaction type means no limit applies, so the
            // transaction is allowed.
            return true;
        }

        /// <summary>
        /// Tests whether today's total for the account and transaction code plus the new amount
        /// stays at or below a daily limit. A null channel or account returns false before anything
        /// is queried.
        /// </summary>
        public bool IsAlternateChannelDailyLimitValid(AlternateChannelDTO alternateChannelDTO, CustomerAccountDTO customerAccountDTO, int transactionCode, decimal transactionAmount, ServiceHeader serviceHeader)
        {
            if (alternateChannelDTO == null || customerAccountDTO == null) return false;

            // Today is passed as both start and end date, so the total covers only transactions
            // the journal service reports for the current local date and this transaction code.
            decimal jurnalEntriesAmount = this._journalEntryAppService.FindValueOfCustomerAccountTransactionsDone(customerAccountDTO, DateTime.Today, DateTime.Today, transactionCode, serviceHeader);

            // Uses the cached configuration, which can lag behind stored data until the upsert
            // method removes its key.
            var alternateChannelConfigurationDTO = this.FindCachedAlternateChannelConfiguration((short)alternateChannelDTO.Type, serviceHeader);
            if (alternateChannelConfigurationDTO == null)
            {
                // With no configuration for the channel type the channel's own DailyLimit applies.
                // For example, 800 already done today plus 300 gives 1100, which fails a limit of
                // 1000.
                return (jurnalEntriesAmount + transactionAmount) <= alternateChannelDTO.DailyLimit;
            }
            // A channel flagged to override the global configuration also uses its own DailyLimit,
            // even when a configuration exists.
            if (alternateChannelDTO.OverrideGlobalConfigurationDailyLimit)
            {
                return (jurnalEntriesAmount + transactionAmount) <= alternateChannelDTO.DailyLimit;
            }
            // Otherwise the configuration's DailyLimit for the channel type is the one compared
            // against.
            return (jurnalEntriesAmount + transactionAmount) <= alternateChannelConfigurationDTO.DailyLimit;
        }

        /// <summary>
        /// Sets Description on each channel DTO in the list in place, using the configuration for
        /// its type; useCache chooses between the cached and the direct repository lookup. A null
        /// or empty list, and null elements inside it, are skipped.
        /// </summary>
        public void FetchAlternateChannelsDescription(List<AlternateChannelDTO> alternateChannelDTOs, ServiceHeader serviceHeader, bool useCache)
        {
            if (alternateChannelDTOs != null && alternateChannelDTOs.Any())
            {
                alternateChannelDTOs.ForEach((alternateChannelDTO) =>
                {
                    if(alternateChannelDTO != null)
                    {
                        var alternateChannelConfigurationDTO = useCache ? this.FindCachedAlternateChannelConfiguration((short)alternateChannelDTO.Type, serviceHeader) : this.FindAlternateChannelConfiguration((short)alternateChannelDTO.Type, serviceHeader);
                        if (alternateChannelConfigurationDTO != null)
                        {
                            // A configuration with a blank or whitespace description falls back to
                            // the channel's TypeDescription, as does a channel type that has no
                            // configuration at all.
                            alternateChannelDTO.Description = !String.IsNullOrWhiteSpace(alternateChannelConfigurationDTO.Description) ? alternateChannelConfigurationDTO.Description : alternateChannelDTO.TypeDescription;
                            // This return leaves only the lambda for the current element; ForEach
                            // carries on with the next channel.
                            return;
                        }
                        alternateChannelDTO.Description = alternateChannelDTO.TypeDescription;
                    }
                });
            }
        }
    }
}
