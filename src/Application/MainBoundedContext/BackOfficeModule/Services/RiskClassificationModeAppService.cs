/*
 * Creates, updates, finds and caches risk classification modes and the days-past-due bands
 * (schedules) attached to each mode. Every write opens a unit of work from the scope factory and
 * ends with SaveChanges. Reads use read-only scopes and project entities to DTOs. The shared
 * IAppCache holds two kinds of entries per application domain: the current mode, and the band list
 * of each mode id. Writes that change either remove the key so the next cached read reloads it.
 * The composite overloads save the mode first and then write its bands in a separate unit of work;
 * bands can be replaced wholesale or appended one at a time after the highest existing band.
 */
namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.BackOfficeModule;
    using Application.MainBoundedContext.DTO.Extensions;
    using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RiskClassificationModeAgg;
    using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RiskClassificationScheduleAgg;
    using Domain.MainBoundedContext.ValueObjects;
    using Domain.Seedwork;
    using Infrastructure.Crosscutting.Framework.Utils;
    using LazyCache;
    using Valrezo.EntityFramework.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Each public operation opens its own scope. Helpers such as FindRiskClassificationSchedules
    /// and ActivateRiskClassificationMode open further scopes while an outer scope is still open.
    /// </summary>
    public class RiskClassificationModeAppService : IRiskClassificationModeAppService
    {
        /// <summary>
        /// Create is used for writes that end in SaveChanges, and CreateReadOnly for queries.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<RiskClassificationMode> _riskClassificationModeRepository;
        private readonly IRepository<RiskClassificationSchedule> _riskClassificationScheduleRepository;
        /// <summary>
        /// Cache keys are prefixed with serviceHeader.ApplicationDomainName, so each application
        /// domain gets its own entries under the same key pattern.
        /// </summary>
        private readonly IAppCache _appCache;

        public RiskClassificationModeAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<RiskClassificationMode> riskClassificationModeRepository,
            IRepository<RiskClassificationSchedule> riskClassificationScheduleRepository,
            IAppCache appCache)
        {
            // Each dependency is checked in turn, and the first null one throws
            // ArgumentNullException naming that parameter.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (riskClassificationModeRepository == null)
                throw new ArgumentNullException("riskClassificationModeRepository");
            if (riskClassificationScheduleRepository == null)
                throw new ArgumentNullException("riskClassificationScheduleRepository");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _riskClassificationModeRepository = riskClassificationModeRepository;
            _riskClassificationScheduleRepository = riskClassificationScheduleRepository;
            _appCache = appCache;
        }

        /// <summary>
        /// A null DTO returns null without opening a scope. Otherwise one new mode is built, saved
        /// and returned as a DTO. The DTO's IsActive is not read here, so a new mode is never
        /// activated by this method.
        /// </summary>
        public RiskClassificationModeDTO AddNewRiskClassificationMode(RiskClassificationModeDTO riskClassificationModeDTO, ServiceHeader serviceHeader)
        {
            if (riskClassificationModeDTO == null)
                return null;

            RiskClassificationMode riskClassificationMode;
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The factory takes only the description and negligible balance, so
                // TruncateDecimals and the lock state are copied onto the new entity afterwards.
                riskClassificationMode = RiskClassificationModeFactory.CreateRiskClassificationMode(riskClassificationModeDTO.Description, riskClassificationModeDTO.NegligibleBalance);
                riskClassificationMode.TruncateDecimals = riskClassificationModeDTO.TruncateDecimals;

                // Lock or UnLock is always called, so the entity's lock state matches the DTO
                // whatever the factory set by default.
                if (riskClassificationModeDTO.IsLocked)
                    riskClassificationMode.Lock();
                else
                    riskClassificationMode.UnLock();

                _riskClassificationModeRepository.Add(riskClassificationMode, serviceHeader);

                dbContextScope.SaveChanges(serviceHeader);

                // The projection is made after SaveChanges inside the scope. The overload below
                // passes the returned DTO's Id on when it writes the bands.
                return riskClassificationMode.ProjectedAs<RiskClassificationModeDTO>();
            }
        }

        public RiskClassificationModeDTO AddNewRiskClassificationMode(RiskClassificationModeDTO riskClassificationModeDTO, List<RiskClassificationScheduleDTO> riskClassificationScheduleDTOs, ServiceHeader serviceHeader)
        {
            riskClassificationModeDTO = AddNewRiskClassificationMode(riskClassificationModeDTO, serviceHeader);
            // Bands are written only when the mode was created and the list has items; a null DTO
            // returns null and skips this step. The mode is already saved at this point, so a
            // failure while writing bands does not undo it.
            if (riskClassificationModeDTO != null && riskClassificationScheduleDTOs != null && riskClassificationScheduleDTOs.Any())
            {
                UpdateRiskClassificationSchedules(riskClassificationModeDTO.Id, riskClassificationScheduleDTOs, serviceHeader);
            }

            return riskClassificationModeDTO;
        }

        public bool UpdateRiskClassificationMode(RiskClassificationModeDTO riskClassificationModeDTO, ServiceHeader serviceHeader)
        {
            // A null DTO or an empty Id returns false before any scope is opened, and the cache is
            // left untouched.
            if (riskClassificationModeDTO == null || riskClassificationModeDTO.Id == Guid.Empty)
                return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var riskClassificationMode = _riskClassificationModeRepository.Get(riskClassificationModeDTO.Id, serviceHeader);
                if (riskClassificationMode != null)
                {
                    // A detached copy is built from the DTO with the same factory and setters used
                    // on creation. Merge then applies it onto the tracked entity loaded above.
                    RiskClassificationMode riskClassificationModeFromDTO = RiskClassificationModeFactory.CreateRiskClassificationMode(riskClassificationModeDTO.Description, riskClassificationModeDTO.NegligibleBalance);

                    riskClassificationModeFromDTO.TruncateDecimals = riskClassificationModeDTO.TruncateDecimals;

                    if (riskClassificationModeDTO.IsLocked)
                        riskClassificationModeFromDTO.Lock();
                    else
                        riskClassificationModeFromDTO.UnLock();

                    _riskClassificationModeRepository.Merge(riskClassificationMode, riskClassificationModeFromDTO, serviceHeader);

                    // Activation runs only when the DTO asks for active and the entity is not
                    // active. Sending IsActive false never deactivates a mode here.
                    if (riskClassificationModeDTO.IsActive && !riskClassificationMode.IsActive)
                    {
                        // ActivateRiskClassificationMode opens its own write scope and calls
                        // SaveChanges before the outer save below. Its boolean result is ignored.
                        ActivateRiskClassificationMode(riskClassificationMode.Id, serviceHeader);   
                    }

                    // The current-mode entry is evicted on every update of an existing mode,
                    // whether or not activation happened, so
                    // FindCachedCurrentRiskClassificationMode reloads next time.
                    _appCache.Remove(string.Format("{0}_CurrentRiskClassificationMode", serviceHeader.ApplicationDomainName));
                    return dbContextScope.SaveChanges(serviceHeader) >= 0;
                }

                // An Id with no stored mode returns false, and nothing is saved or evicted.
                return false;
            }            
        }

        public bool UpdateRiskClassificationMode(RiskClassificationModeDTO riskClassificationModeDTO, List<RiskClassificationScheduleDTO> riskClassificationScheduleDTOs, ServiceHeader serviceHeader)
        {
            bool result = UpdateRiskClassificationMode(riskClassificationModeDTO, serviceHeader);
            // Bands are replaced only when the mode update returned true and the list has items.
            // An empty list leaves the existing bands as they are, while calling
            // UpdateRiskClassificationSchedules directly with an empty list removes them all.
            if (result && riskClassificationScheduleDTOs != null && riskClassificationScheduleDTOs.Any())
            {
                UpdateRiskClassificationSchedules(riskClassificationModeDTO.Id, riskClassificationScheduleDTOs, serviceHeader);
            }

            return result;
        }

        /// <summary>
        /// An empty schedule id returns false with no save and no cache eviction. The mode id is
        /// not checked, and an empty Guid still forms a cache key.
        /// </summary>
        public bool RemoveRiskClassificationSchedule(Guid riskClassificationScheduleId, Guid riskClassificationModeId, ServiceHeader serviceHeader)
        {
            if (riskClassificationScheduleId == Guid.Empty)
                return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var riskClassificationSchedule = _riskClassificationScheduleRepository.Get(riskClassificationScheduleId, serviceHeader);
                if (riskClassificationSchedule != null)
                {
                    _riskClassificationScheduleRepository.Remove(riskClassificationSchedule, serviceHeader);
                }

                // True even when no band with that id exists, because an empty save still returns
                // zero. The mode id parameter selects the cached bands that are evicted after saving.
                var saved = dbContextScope.SaveChanges(serviceHeader) >= 0;
                _appCache.Remove(string.Format("{0}_RiskClassificationSchedulesByRiskClassificationMode__{1}", serviceHeader.ApplicationDomainName, riskClassificationModeId.ToString("D")));
                return saved;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when no modes are stored.
        /// </summary>
        public List<RiskClassificationModeDTO> FindRiskClassificationModes(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var riskClassificationModes = _riskClassificationModeRepository.GetAll(serviceHeader);
                if (riskClassificationModes != null && riskClassificationModes.Any())
                    return riskClassificationModes.ProjectedAsCollection<RiskClassificationModeDTO>();

                return null;
            }
        }

        /// <summary>
        /// Returns the projected page together with the repository's ItemsCount, or null when the
        /// repository returns no page.
        /// </summary>
        public PageCollectionInfo<RiskClassificationModeDTO> FindRiskClassificationModes(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RiskClassificationModeSpecifications.DefaultSpec();
                // Pages are ordered by SequentialId, so the same page index returns the same modes
                // between calls while the data is unchanged.
                var orderBy = new List<string> { "SequentialId" };
                var pageCollection = _riskClassificationModeRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);

                if (pageCollection != null)
                {
                    var result = pageCollection.PageCollection.ProjectedAsCollection<RiskClassificationModeDTO>();
                    var count = pageCollection.ItemsCount;
                    return new PageCollectionInfo<RiskClassificationModeDTO>
                    {
                        PageCollection = result,
                        ItemsCount = count
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Same paging and ordering as the overload above, but filtered by the full-text
        /// specification built from text.
        /// </summary>
        public PageCollectionInfo<RiskClassificationModeDTO> FindRiskClassificationModes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RiskClassificationModeSpecifications.RiskClassificationModeFullText(text);
                var orderBy = new List<string> { "SequentialId" };
                var pageCollection = _riskClassificationModeRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderBy, true, serviceHeader);

                if (pageCollection != null)
                {
                    var result = pageCollection.PageCollection.ProjectedAsCollection<RiskClassificationModeDTO>();
                    var count = pageCollection.ItemsCount;
                    return new PageCollectionInfo<RiskClassificationModeDTO>
                    {
                        PageCollection = result,
                        ItemsCount = count
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// An empty id or an unknown id both return null.
        /// </summary>
        public RiskClassificationModeDTO FindRiskClassificationMode(Guid riskClassificationModeId, ServiceHeader serviceHeader)
        {
            if (riskClassificationModeId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var riskClassificationMode = _riskClassificationModeRepository.Get(riskClassificationModeId, serviceHeader);
                if (riskClassificationMode != null)
                    return riskClassificationMode.ProjectedAs<RiskClassificationModeDTO>();

                return null;
            }
        }

        public RiskClassificationModeDTO FindCurrentRiskClassificationMode(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RiskClassificationModeSpecifications.CurrentRiskClassificationMode();
                var riskClassificationModes = _riskClassificationModeRepository.AllMatching(spec, serviceHeader);

                // A DTO is returned only when exactly one mode matches the current-mode
                // specification. For example, two matches fall through and return null, just as
                // zero matches do.
                if (riskClassificationModes != null && riskClassificationModes.Any() && riskClassificationModes.Count() == 1)
                {
                    var riskClassificationMode = riskClassificationModes.SingleOrDefault();
                    if (riskClassificationMode != null)
                        return riskClassificationMode.ProjectedAs<RiskClassificationModeDTO>();

                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// On a cache miss the lambda runs FindCurrentRiskClassificationMode and stores its result
        /// under the domain's current-mode key. In this class that key is removed only by
        /// UpdateRiskClassificationMode.
        /// </summary>
        public RiskClassificationModeDTO FindCachedCurrentRiskClassificationMode(ServiceHeader serviceHeader)
        {
            return _appCache.GetOrAdd(string.Format("{0}_CurrentRiskClassificationMode", serviceHeader.ApplicationDomainName),
                  () => FindCurrentRiskClassificationMode(serviceHeader));
        }

        /// <summary>
        /// Returns the bands of one mode as DTOs, or null for an empty id or when the mode has no
        /// bands.
        /// </summary>
        public List<RiskClassificationScheduleDTO> FindRiskClassificationSchedules(Guid riskClassificationModeId, ServiceHeader serviceHeader)
        {
            if (riskClassificationModeId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RiskClassificationScheduleSpecifications.RiskClassificationScheduleWithRiskClassificationModeId(riskClassificationModeId);
                var riskClassificationSchedules = _riskClassificationScheduleRepository.AllMatching(spec, serviceHeader);
                if (riskClassificationSchedules != null && riskClassificationSchedules.Any())
                {
                    return riskClassificationSchedules.ProjectedAsCollection<RiskClassificationScheduleDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Cached by application domain and the mode id in "D" format, the same key that the
        /// band-writing methods and RemoveRiskClassificationSchedule evict.
        /// </summary>
        public List<RiskClassificationScheduleDTO> FindCachedRiskClassificationSchedules(Guid riskClassificationModeId, ServiceHeader serviceHeader)
        {
            return _appCache.GetOrAdd(string.Format("{0}_RiskClassificationSchedulesByRiskClassificationMode__{1}", serviceHeader.ApplicationDomainName, riskClassificationModeId.ToString("D")),
                () => FindRiskClassificationSchedules(riskClassificationModeId, serviceHeader));
        }

        /// <summary>
        /// Replaces the whole band set of a mode: every stored band is removed, then one new band
        /// is added for each DTO, all in one SaveChanges. A null list returns false. An empty list
        /// removes all bands and adds none.
        /// </summary>
        public bool UpdateRiskClassificationSchedules(Guid riskClassificationModeId, List<RiskClassificationScheduleDTO> riskClassificationSchedules, ServiceHeader serviceHeader)
        {
            var result = false;
            if (riskClassificationSchedules == null)
                return result;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // An unknown mode returns false before the try block, so the band cache is not
                // evicted in that case.
                var riskClassificationMode = _riskClassificationModeRepository.Get(riskClassificationModeId, serviceHeader);
                if (riskClassificationMode != null)
                {
                    try
                    {
                        //Remove Previous Risk Classification Schedules
                        var previousRiskClassificationSchedules = FindRiskClassificationSchedules(riskClassificationMode.Id, serviceHeader);
                        // The stored bands arrive as DTOs from a read-only scope. Each one is
                        // loaded again by id through the repository, so the removal is tracked in
                        // this write scope.
                        if (previousRiskClassificationSchedules != null && previousRiskClassificationSchedules.Any())
                        {
                            foreach (var previousRiskClassificationSchedule in previousRiskClassificationSchedules)
                            {
                                var riskClassificationScheduleToRemove = _riskClassificationScheduleRepository.Get(previousRiskClassificationSchedule.Id, serviceHeader);
                                if (riskClassificationScheduleToRemove != null)
                                {
                                    _riskClassificationScheduleRepository.Remove(riskClassificationScheduleToRemove, serviceHeader);
                                }
                            }
                        }


                        //Add New Risk Classification Schedules
                        if (riskClassificationSchedules.Any())
                        {
                            // Each incoming DTO becomes a new entity attached to the loaded mode's
                            // Id. Any Id carried by the DTOs is not used.
                            foreach (var updatedRiskClassificationSchedule in riskClassificationSchedules)
                            {
                                // This method does not call IsSequenceValid, so the lower and
                                // upper limits are passed to NumericRange as given.
                                NumericRange daysPastDueRange = new NumericRange(updatedRiskClassificationSchedule.DaysPastDueLowerLimit, updatedRiskClassificationSchedule.DaysPastDueUpperLimit);
                                RiskClassificationSchedule riskClassificationScheduleToAdd = RiskClassificationScheduleFactory.CreateRiskClassificationSchedule(riskClassificationMode.Id, daysPastDueRange, updatedRiskClassificationSchedule.Classification, updatedRiskClassificationSchedule.Provisioning);
                                _riskClassificationScheduleRepository.Add(riskClassificationScheduleToAdd, serviceHeader);
                            }
                        }


                        //Save Transaction to Database
                        result = dbContextScope.SaveChanges(serviceHeader) >= 0;
                        // The save is inside the try, so the finally block evicts the band cache
                        // even when SaveChanges throws.
                        return result;
                    }
                    finally
                    {
                        _appCache.Remove(string.Format("{0}_RiskClassificationSchedulesByRiskClassificationMode__{1}", serviceHeader.ApplicationDomainName, riskClassificationModeId.ToString("D")));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Appends one band after the stored ones. The incoming DaysPastDueLowerLimit marks where
        /// the new band ends, and the new band's limits are written back into the caller's DTO. An
        /// empty mode id, a null DTO or an unknown mode returns false.
        /// </summary>
        public bool UpdateRiskClassificationSchedule(Guid riskClassificationModeId, RiskClassificationScheduleDTO riskClassificationSchedule, ServiceHeader serviceHeader)
        {
            var result = false;
            if (riskClassificationModeId == Guid.Empty)
                return result;

            if (riskClassificationSchedule == null)
                return result;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var riskClassificationMode = _riskClassificationModeRepository.Get(riskClassificationModeId, serviceHeader);
                if (riskClassificationMode != null)
                {
                    try
                    {
                        // Stored bands are read through FindRiskClassificationSchedules, which
                        // returns null when there are none, and that choice picks between the two
                        // branches below.
                        var currentGradingSchedule = FindRiskClassificationSchedules(riskClassificationMode.Id, serviceHeader);
                        if (currentGradingSchedule != null && currentGradingSchedule.Any())
                        {
                            // IsSequenceValid either returns true or throws
                            // InvalidOperationException. The exception leaves this method after
                            // the finally block has evicted the cache, and nothing is saved.
                            bool sequenceValid = IsSequenceValid(currentGradingSchedule, riskClassificationSchedule);

                            // The last band is the one with the highest lower limit, the same
                            // choice IsSequenceValid makes.
                            var maxiumGradingSchedule = currentGradingSchedule.OrderByDescending(x => x.DaysPastDueLowerLimit).FirstOrDefault();

                            if (sequenceValid)
                            {
                                var incomingLowerLimit = riskClassificationSchedule.DaysPastDueLowerLimit;

                                // The new band starts just past the last band and ends just before
                                // the incoming lower limit. Example: last band 31..60 and incoming
                                // lower 91 give a new band 61..90. The incoming upper limit is
                                // overwritten.
                                riskClassificationSchedule.DaysPastDueLowerLimit = maxiumGradingSchedule.DaysPastDueUpperLimit + 1;
                                riskClassificationSchedule.DaysPastDueUpperLimit = incomingLowerLimit - 1;

                                NumericRange daysPastDueRange3 = new NumericRange(riskClassificationSchedule.DaysPastDueLowerLimit, riskClassificationSchedule.DaysPastDueUpperLimit);
                                RiskClassificationSchedule riskClassificationScheduleToAdd3 = RiskClassificationScheduleFactory.CreateRiskClassificationSchedule(riskClassificationMode.Id, daysPastDueRange3, riskClassificationSchedule.Classification, riskClassificationSchedule.Provisioning);
                                _riskClassificationScheduleRepository.Add(riskClassificationScheduleToAdd3, serviceHeader);
                            }
                        }
                        else
                        {
                            // With no stored bands, the first band runs from zero up to one below
                            // the incoming lower limit. Example: incoming lower 31 gives 0..30.
                            riskClassificationSchedule.DaysPastDueUpperLimit = (riskClassificationSchedule.DaysPastDueLowerLimit - 1);
                            riskClassificationSchedule.DaysPastDueLowerLimit = 0;

                            NumericRange daysPastDueRange = new NumericRange(riskClassificationSchedule.DaysPastDueLowerLimit, riskClassificationSchedule.DaysPastDueUpperLimit);
                            RiskClassificationSchedule riskClassificationScheduleToAdd = RiskClassificationScheduleFactory.CreateRiskClassificationSchedule(riskClassificationMode.Id, daysPastDueRange, riskClassificationSchedule.Classification, riskClassificationSchedule.Provisioning);
                            _riskClassificationScheduleRepository.Add(riskClassificationScheduleToAdd, serviceHeader);
                        }

                        //Save Transaction to Database
                        result = dbContextScope.SaveChanges(serviceHeader) >= 0;
                        // The result is returned from inside the try, and the finally block still
                        // removes the band cache entry for this mode.
                        return result;
                    }
                    finally
                    {
                        _appCache.Remove(string.Format("{0}_RiskClassificationSchedulesByRiskClassificationMode__{1}", serviceHeader.ApplicationDomainName, riskClassificationModeId.ToString("D")));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Activates one mode and deactivates every other mode that GetAll returns, all in one
        /// SaveChanges. An empty or unknown id returns false.
        /// </summary>
        private bool ActivateRiskClassificationMode(Guid riskClassificationModeId, ServiceHeader serviceHeader)
        {
            if (riskClassificationModeId == Guid.Empty)
                return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var riskClassificationMode = _riskClassificationModeRepository.Get(riskClassificationModeId, serviceHeader);
                if (riskClassificationMode != null)
                {
                    riskClassificationMode.Activate();

                    // After this loop and the save, the target is the only mode among GetAll's
                    // results left active.
                    var dbRiskClassificationModes = _riskClassificationModeRepository.GetAll(serviceHeader);
                    foreach (var dbRiskClassificationMode in dbRiskClassificationModes)
                    {
                        if (dbRiskClassificationMode.Id != riskClassificationMode.Id)
                        {
                            // Each other mode is loaded again by id, and DeActivate is called on
                            // that instance rather than on the enumerated one.
                            var entityToBeDeactivated = _riskClassificationModeRepository.Get(dbRiskClassificationMode.Id, serviceHeader);
                            entityToBeDeactivated.DeActivate();
                        }
                    }

                    // The check is true whenever SaveChanges completes with a count of zero or
                    // more.
                    return dbContextScope.SaveChanges(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Never returns false: an invalid sequence throws InvalidOperationException, and a valid
        /// one returns true.
        /// </summary>
        private static bool IsSequenceValid(List<RiskClassificationScheduleDTO> savedRiskClassificationSchedules, RiskClassificationScheduleDTO newRiskcClassificationSchedule)
        {
            var maximum = savedRiskClassificationSchedules.OrderByDescending(x => x.DaysPastDueLowerLimit).FirstOrDefault();
            // A new lower limit must lie above the upper limit of the band with the highest lower
            // limit by more than one. Example: last band 31..60 with incoming lower 61 throws, while 62 passes. An
            // empty list is allowed through because the maximum is null.
            if (maximum != null && (newRiskcClassificationSchedule.DaysPastDueLowerLimit <= maximum.DaysPastDueUpperLimit + 1))
            {
                throw new InvalidOperationException("Invalid Sequence");
            }

            return true;
        }
    }
}
