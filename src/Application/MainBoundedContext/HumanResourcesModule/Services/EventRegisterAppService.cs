/*
 * Creates, looks up, pages through and updates event register records by moving data between
 * EventRegisterDTO objects and EventRegister entities. Writes check the DTO first. They then build
 * the Duration, TimeDuration, CustomSchedule and ScheduleEnd value objects from its flat fields
 * and create the entity through EventRegisterFactory. Inside a unit-of-work scope they add or
 * merge the entity through the repository and save it. Reads open read-only scopes and project
 * entities back into DTOs. Every method joins an existing ambient scope rather than forcing a
 * separate one, and the injected scope factory and repository are the only state the methods
 * share.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.Seedwork;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Valrezo.EntityFramework.Interfaces;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.ValueObjects;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EventRegisterAgg;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    /// <summary>
    /// Application-layer service with no state of its own beyond its two injected dependencies, so
    /// one instance can serve many calls.
    /// </summary>
    public class EventRegisterAppService : IEventRegisterAppService
    {
        /// <summary>
        /// Each public method opens and disposes its own scope from this factory, so no scope
        /// outlives a call.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<EventRegister> _eventRegisterRepository;

        /// <summary>
        /// Both dependencies are required and checked here, so later methods use the fields without
        /// null checks.
        /// </summary>
        public EventRegisterAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<EventRegister> eventRegisterRepository)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (eventRegisterRepository == null)
            {
                throw new ArgumentNullException("eventRegisterRepository");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _eventRegisterRepository = eventRegisterRepository;
        }

        /// <summary>
        /// A null DTO yields null without throwing. A DTO that fails ValidateAll throws
        /// InvalidOperationException whose message holds every error message, one per line, so
        /// callers see all problems at once. Nothing touches the store until validation passes.
        /// </summary>
        public async Task<EventRegisterDTO> AddEventRegisterAsync(EventRegisterDTO eventRegisterDTO, ServiceHeader serviceHeader)
        {
            if (eventRegisterDTO == null)
            {
                return null;
            }

            eventRegisterDTO.ValidateAll();
            if (eventRegisterDTO.HasErrors)
            {
                throw new System.InvalidOperationException(string.Join(Environment.NewLine, eventRegisterDTO.ErrorMessages));
            }

            // A writable scope is needed because this method calls SaveChangesAsync. JoinExisting
            // lets it take part in an outer scope the caller already opened.
            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                // The DTO carries the schedule as separate primitive fields; these four value
                // objects regroup them into the shapes the factory takes.
                Duration durationAux = new Duration(eventRegisterDTO.DurationStartDate, eventRegisterDTO.DurationEndDate);
                TimeDuration timeDurationAux = new TimeDuration(eventRegisterDTO.TimeDurationStartTime, eventRegisterDTO.TimeDurationEndTime);
                CustomSchedule customScheduleAux = new CustomSchedule(eventRegisterDTO.CustomScheduleFrequency, eventRegisterDTO.CustomScheduleFrequencyType, eventRegisterDTO.CustomScheduleMonday, eventRegisterDTO.CustomScheduleTuesday, eventRegisterDTO.CustomScheduleWednesday, eventRegisterDTO.CustomScheduleThursday, eventRegisterDTO.CustomScheduleFriday, eventRegisterDTO.CustomScheduleSaturday, eventRegisterDTO.CustomScheduleSunday);
                ScheduleEnd scheduleEndAux = new ScheduleEnd(eventRegisterDTO.ScheduleEndType, eventRegisterDTO.ScheduleEndEndDate, eventRegisterDTO.ScheduleEndOccurrences);

                var eventRegister = EventRegisterFactory.CreateEventRegister(
                    eventRegisterDTO.EmployeeId,
                    eventRegisterDTO.Title,
                    eventRegisterDTO.Description,
                    eventRegisterDTO.Type,
                    durationAux,
                    timeDurationAux,
                    customScheduleAux,
                    scheduleEndAux,
                    eventRegisterDTO.Location,
                    eventRegisterDTO.Remarks);

                // The lock state is set in both branches, so the entity follows the DTO's IsLocked
                // flag whatever state the factory left it in.
                if (eventRegisterDTO.IsLocked)
                {
                    eventRegister.Lock();
                }
                else
                {
                    eventRegister.UnLock();
                }

                // Add only registers the entity with the scope; it is written when
                // SaveChangesAsync runs below.
                _eventRegisterRepository.Add(eventRegister, serviceHeader);

                // Any count of zero or more counts as success, so a save that reports 0 still
                // returns the projected DTO; only a negative result gives null. The projection
                // reads the entity after the save.
                return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0
                           ? eventRegister.ProjectedAs<EventRegisterDTO>()
                           : null;
            }
        }

        /// <summary>
        /// Guid.Empty is treated as no id and returns null without opening a scope.
        /// </summary>
        public async Task<EventRegisterDTO> FindEventRegisterAsync(Guid eventRegisterId, ServiceHeader serviceHeader)
        {
            if (eventRegisterId == Guid.Empty)
            {
                return null;
            }

            // A read-only scope is enough because this lookup only reads and never saves.
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var eventRegister = await _eventRegisterRepository.GetAsync(eventRegisterId, serviceHeader);
                // Both a missing record and an empty id end in null, so callers cannot tell them
                // apart from the result alone.
                if (eventRegister != null)
                {
                    return eventRegister.ProjectedAs<EventRegisterDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// An empty or null result gives null rather than an empty list, so callers must check for
        /// null before enumerating.
        /// </summary>
        public async Task<List<EventRegisterDTO>> FindEventsRegisterAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var eventsRegister = await _eventRegisterRepository.GetAllAsync(serviceHeader);
                if (eventsRegister != null && eventsRegister.Any())
                {
                    return eventsRegister.ProjectedAsCollection<EventRegisterDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Pages over the records matched by the default specification, sorted by SequentialId,
        /// with the repository's boolean sort flag passed as true.
        /// </summary>
        public async Task<PageCollectionInfo<EventRegisterDTO>> FindEventsRegisterAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<EventRegister> specDefinition = EventRegisterSpecifications.DefaultSpec();
                List<string> orderByPropertyNames = new List<string>() { "SequentialId" };

                PageCollectionInfo<EventRegister> pageCollectionInfo =
                await _eventRegisterRepository.AllMatchingPagedAsync(specDefinition, pageIndex, pageSize, orderByPropertyNames, true, serviceHeader);

                if (pageCollectionInfo != null)
                {
                    // Only the entities on the current page are projected; ItemsCount is copied
                    // unchanged from the repository result alongside them.
                    var eventsRegisterDTO = pageCollectionInfo.PageCollection.ProjectedAsCollection<EventRegisterDTO>();
                    var itemsCount = pageCollectionInfo.ItemsCount;

                    return new PageCollectionInfo<EventRegisterDTO>
                    {
                        PageCollection = eventsRegisterDTO,
                        ItemsCount = itemsCount
                    };
                }

                // A null page result from the repository is passed on as null, not as an empty
                // page.
                return null;
            }
        }

        /// <summary>
        /// Same paging and sorting as the overload above, but the specification is built from the
        /// date range, search text and integer filter, so only the matching records are paged.
        /// </summary>
        public async Task<PageCollectionInfo<EventRegisterDTO>> FindEventsRegisterAsync(DateTime startDate, DateTime endDate, string text, int eventRegisterFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                // All four filter arguments go straight to EventRegisterSpecifications.FullText
                // without checks here, so that method decides how empty text or a reversed date
                // range behaves.
                ISpecification<EventRegister> specDefinition = EventRegisterSpecifications.FullText(startDate, endDate, text, eventRegisterFilter);
                List<string> orderByPropertyNames = new List<string>() { "SequentialId" };

                PageCollectionInfo<EventRegister> pageCollectionInfo =
                await _eventRegisterRepository.AllMatchingPagedAsync(specDefinition, pageIndex, pageSize, orderByPropertyNames, true, serviceHeader);

                if (pageCollectionInfo != null)
                {
                    var eventsRegisterDTO = pageCollectionInfo.PageCollection.ProjectedAsCollection<EventRegisterDTO>();
                    var itemsCount = pageCollectionInfo.ItemsCount;

                    return new PageCollectionInfo<EventRegisterDTO>
                    {
                        PageCollection = eventsRegisterDTO,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Returns false for a null DTO or when no record has the DTO's Id, and throws, as Add
        /// does, when validation fails. True means the save reported zero or more changes.
        /// </summary>
        public async Task<bool> UpdateEventRegisterAsync(EventRegisterDTO eventRegisterDTO, ServiceHeader serviceHeader)
        {
            if (eventRegisterDTO == null)
            {
                return false;
            }

            eventRegisterDTO.ValidateAll();
            if (eventRegisterDTO.HasErrors)
            {
                throw new System.InvalidOperationException(string.Join(Environment.NewLine, eventRegisterDTO.ErrorMessages));
            }

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                // The existing entity is loaded inside the writable scope, so the merge below
                // works on an entity this scope tracks.
                var eventRegister = await _eventRegisterRepository.GetAsync(eventRegisterDTO.Id, serviceHeader);

                if (eventRegister != null)
                {
                    Duration durationAux = new Duration(eventRegisterDTO.DurationStartDate, eventRegisterDTO.DurationEndDate);
                    TimeDuration timeDurationAux = new TimeDuration(eventRegisterDTO.TimeDurationStartTime, eventRegisterDTO.TimeDurationEndTime);
                    CustomSchedule customScheduleAux = new CustomSchedule(eventRegisterDTO.CustomScheduleFrequency, eventRegisterDTO.CustomScheduleFrequencyType, eventRegisterDTO.CustomScheduleMonday, eventRegisterDTO.CustomScheduleTuesday, eventRegisterDTO.CustomScheduleWednesday, eventRegisterDTO.CustomScheduleThursday, eventRegisterDTO.CustomScheduleFriday, eventRegisterDTO.CustomScheduleSaturday, eventRegisterDTO.CustomScheduleSunday);
                    ScheduleEnd scheduleEndAux = new ScheduleEnd(eventRegisterDTO.ScheduleEndType, eventRegisterDTO.ScheduleEndEndDate, eventRegisterDTO.ScheduleEndOccurrences);

                    // A new entity is built from the DTO exactly as in Add, then used only as the
                    // source of new values for the merge; it is never added on its own.
                    var eventRegisterUpdated = EventRegisterFactory.CreateEventRegister(
                        eventRegisterDTO.EmployeeId,
                        eventRegisterDTO.Title,
                        eventRegisterDTO.Description,
                        eventRegisterDTO.Type,
                        durationAux,
                        timeDurationAux,
                        customScheduleAux,
                        scheduleEndAux,
                        eventRegisterDTO.Location,
                        eventRegisterDTO.Remarks);

                    // The lock flag is applied to the new entity before the merge, so the lock
                    // state goes through the merge along with the other fields.
                    if (eventRegisterDTO.IsLocked)
                    {
                        eventRegisterUpdated.Lock();
                    }
                    else
                    {
                        eventRegisterUpdated.UnLock();
                    }

                    // Merge takes the stored entity first and the rebuilt one second, and it is
                    // the only write the update makes.
                    _eventRegisterRepository.Merge(eventRegister, eventRegisterUpdated, serviceHeader);

                    // As in Add, a save count of zero still reports success.
                    return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                }

                return false;
            }
        }
    }
}
