/*
 * Manages numbering series and the pool of numbered entries that each series hands out. Series and
 * entries are created, updated and read through repositories inside context scopes, and results
 * are projected to DTOs on the way out. When an unlocked series is updated with seeding requested,
 * its entries are deleted and a fresh run is bulk-inserted from FirstNumber to LastNumber,
 * stepping by NextNumber minus FirstNumber. Allocation skips the repositories and uses a single
 * raw SQL UPDATE through Dapper, which claims the free entry with the lowest SequentialId and
 * returns it. The raw UPDATE, the DELETE and the bulk insert all build the same table name from
 * the configured prefix and the entry repository's pluralized name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.NumberingSeriesAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.NumberingSeriesEntryAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.Services;
using Domain.Seedwork.Specification;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    /// <summary>
    /// Provides the numbering series application services.
    /// </summary>
    public class NumberingSeriesAppService : INumberingSeriesAppService
    {
        #region Private Fields


        /// <summary>
        /// Creates the context scopes. Each repository read or write below happens inside one
        /// opened with JoinExisting: Create for writes and CreateReadOnly for reads.
        /// </summary>
        readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// Repositories for series and entries. The entry repository also supplies, through
        /// Pluralize, the table name that the raw SQL and the bulk insert use.
        /// </summary>
        readonly IRepository<NumberingSeries> _numberingSeriesRepository;
        readonly IRepository<NumberingSeriesEntry> _numberingSeriesEntryRepository;

        /// <summary>
        /// The SQL command service is used only for the bulk insert when seeding. The configuration
        /// service supplies the connection string for the separate connections that allocation and
        /// the delete open.
        /// </summary>
        readonly ISqlCommandAppService _sqlCommandAppService;
        readonly IConfigurationService _configurationService;

        #endregion Private Fields


        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="NumberingSeriesAppService"/> class.
        /// </summary>
        public NumberingSeriesAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<NumberingSeries> numberingSeriesRepository,
            IRepository<NumberingSeriesEntry> numberingSeriesEntryRepository,
            ISqlCommandAppService sqlCommandAppService,
            IConfigurationService configurationService)
        {
            // Fails fast on any missing dependency, so the methods can use the fields without null
            // checks.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (numberingSeriesRepository == null) throw new ArgumentNullException("numberingSeriesRepository");
            if (numberingSeriesEntryRepository == null) throw new ArgumentNullException("numberingSeriesEntryRepository");
            if (sqlCommandAppService == null) throw new ArgumentNullException("sqlCommandAppService");
            if (configurationService == null) throw new ArgumentNullException("configurationService");

            _dbContextScopeFactory = dbContextScopeFactory;

            _numberingSeriesRepository = numberingSeriesRepository;
            _numberingSeriesEntryRepository = numberingSeriesEntryRepository;

            _sqlCommandAppService = sqlCommandAppService;
            _configurationService = configurationService;
        }

        #endregion Constructor


        #region INumberingSeriesAppService Members

        /// <summary>
        /// Creates the new numbering series.
        /// </summary>
        public NumberingSeriesDTO AddNewNumberingSeries(NumberingSeriesDTO numberingSeriesDTO, ServiceHeader serviceHeader)
        {
            // A null DTO yields null rather than an exception, and no scope is opened.
            if (numberingSeriesDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    // The factory builds the entity from the DTO's numbering fields and affixes.
                    // Lock state is not a factory argument, so it is applied afterwards through
                    // Lock or UnLock.
                    var numberingSeries = NumberingSeriesFactory.CreateNumberingSeries(numberingSeriesDTO.Description, numberingSeriesDTO.FirstNumber, numberingSeriesDTO.NextNumber,
                                                                        numberingSeriesDTO.LastNumber, numberingSeriesDTO.Padding, numberingSeriesDTO.Prefix, numberingSeriesDTO.Suffix);
                    if (numberingSeriesDTO.IsLocked)
                    {
                        numberingSeries.Lock();
                    }
                    else
                    {
                        numberingSeries.UnLock();
                    }
                    // Add only registers the entity. SaveChanges on the scope writes it, and the
                    // returned DTO is projected from the entity after that save.
                    _numberingSeriesRepository.Add(numberingSeries, serviceHeader);
                    scope.SaveChanges(serviceHeader);

                    return numberingSeries.ProjectedAs<NumberingSeriesDTO>();
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Updates the numbering series.
        /// </summary>
        public bool UpdateNumberingSeries(NumberingSeriesDTO numberingSeriesDTO, ServiceHeader serviceHeader)
        {
            var result = false;

            // A missing DTO or an empty Id means there is no row to look up, so the method reports
            // false without opening a scope.
            if (numberingSeriesDTO == null || numberingSeriesDTO.Id == Guid.Empty)
            {
                return result;
            }

            using (var dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var persistedNumberingSeries = _numberingSeriesRepository.Get(numberingSeriesDTO.Id, serviceHeader);
                if (persistedNumberingSeries != null)
                {
                    // Instead of editing the loaded entity, the code builds a separate entity from
                    // the DTO, including its lock state, and hands both to Merge, which applies
                    // the new values to the persisted one.
                    var newNumberingSeries = NumberingSeriesFactory.CreateNumberingSeries(numberingSeriesDTO.Description, numberingSeriesDTO.FirstNumber, numberingSeriesDTO.NextNumber,
                                                                 numberingSeriesDTO.LastNumber, numberingSeriesDTO.Padding, numberingSeriesDTO.Prefix, numberingSeriesDTO.Suffix);
                    if (numberingSeriesDTO.IsLocked)
                    {
                        newNumberingSeries.Lock();
                    }
                    else
                    {
                        newNumberingSeries.UnLock();
                    }
                    _numberingSeriesRepository.Merge(persistedNumberingSeries, newNumberingSeries, serviceHeader);
                    // Any non-negative count from SaveChanges counts as success, so a save that
                    // writes zero rows still returns true. An exception from the save propagates
                    // instead.
                    result = dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
            }

            // Seeding runs after the scope has been disposed. It runs only when the save
            // succeeded, SeedSequentialNumbers is set and the series is unlocked, and its own
            // outcome does not change the returned value.
            if (result && numberingSeriesDTO.SeedSequentialNumbers && !numberingSeriesDTO.IsLocked)
            {
                SeedNumberingSeriesEntries(numberingSeriesDTO, serviceHeader);
            }

            return result;
        }

        /// <summary>
        /// Updates the numbering series entry.
        /// </summary>
        public bool UpdateNumberingSeriesEntry(NumberingSeriesEntryDTO numberingSeriesEntryDTO, ServiceHeader serviceHeader)
        {
            if (numberingSeriesEntryDTO == null || numberingSeriesEntryDTO.Id == Guid.Empty)
            {
                return false;
            }

            using (var dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var persistedNumberingSeriesEntry = _numberingSeriesEntryRepository.Get(numberingSeriesEntryDTO.Id, serviceHeader);
                if (persistedNumberingSeriesEntry != null)
                {
                    // The new entry takes the NumberingSeriesId from the persisted entry rather
                    // than from the DTO, so the update changes the number, status and reference
                    // within the same series.
                    var newNumberingSeriesEntry = NumberingSeriesEntryFactory.CreateNumberingSeriesEntry(persistedNumberingSeriesEntry.NumberingSeriesId, numberingSeriesEntryDTO.SequentialNumber);

                    // The DTO's status is stored as a byte, and the allocation SQL compares that
                    // column with 0 and sets it to 1.
                    newNumberingSeriesEntry.Status = (byte)numberingSeriesEntryDTO.Status;
                    newNumberingSeriesEntry.Reference = numberingSeriesEntryDTO.Reference;

                    _numberingSeriesEntryRepository.Merge(persistedNumberingSeriesEntry, newNumberingSeriesEntry, serviceHeader);
                    // Uses the same success rule as the series update: any non-negative save count
                    // returns true. An unknown Id falls through to false.
                    return dbContextScope.SaveChanges(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Finds the list of numbering series.
        /// </summary>
        public List<NumberingSeriesDTO> FindNumberingSeries(ServiceHeader serviceHeader)
        {
            // The scope is read-only and nothing is saved. An empty result comes back as null
            // rather than an empty list, so callers must check for null.
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var result = _numberingSeriesRepository.GetAll(serviceHeader);
                if (result != null && result.Any())
                {
                    return result.ProjectedAsCollection<NumberingSeriesDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Finds the list of numbering series paged.
        /// </summary>
        public PageCollectionInfo<NumberingSeriesDTO> FindNumberingSeries(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                // Uses the default specification with pages ordered by SequentialId. ItemsCount is
                // passed through with the projected page so callers can work out the paging.
                var spec = NumberingSeriesSpecifications.DefaultSpec();
                var sortOrder = new List<string> { "SequentialId" };
                var persistedCustomers = _numberingSeriesRepository.AllMatchingPaged(spec,
                                                                                 pageIndex,
                                                                                 pageSize,
                                                                                 sortOrder,
                                                                                 true,
                                                                                 serviceHeader);
                // A null result from the repository is passed on as null rather than as an empty
                // page.
                if (persistedCustomers != null)
                {
                    var result = persistedCustomers.PageCollection.ProjectedAsCollection<NumberingSeriesDTO>();
                    var count = persistedCustomers.ItemsCount;
                    return new PageCollectionInfo<NumberingSeriesDTO>
                    {
                        PageCollection = result,
                        ItemsCount = count
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Finds the numbering series matching the specified text criteria.
        /// </summary>
        public PageCollectionInfo<NumberingSeriesDTO> FindNumberingSeries(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                // Uses the same paging and SequentialId order as the unfiltered overload, but
                // filters with the full-text specification built from text.
                var spec = NumberingSeriesSpecifications.NumberingSeriesFullText(text);
                var sortOrder = new List<string> { "SequentialId" };
                var persistedNumberingSeries = _numberingSeriesRepository.AllMatchingPaged(spec,
                                                                                           pageIndex,
                                                                                           pageSize,
                                                                                           sortOrder,
                                                                                           true,
                                                                                           serviceHeader);
                if (persistedNumberingSeries != null)
                {
                    var result = persistedNumberingSeries.PageCollection.ProjectedAsCollection<NumberingSeriesDTO>();
                    var count = persistedNumberingSeries.ItemsCount;
                    return new PageCollectionInfo<NumberingSeriesDTO>
                    {
                        PageCollection = result,
                        ItemsCount = count
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Finds the numbering series matching the specified identifier.
        /// </summary>
        public NumberingSeriesDTO FindNumberingSeries(Guid numberingSeriesId, ServiceHeader serviceHeader)
        {
            // Guid.Empty returns null without opening a scope. Allocation relies on this to turn a
            // null series id into its "invalid" error.
            if (numberingSeriesId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var persistedNumberingSeries = _numberingSeriesRepository.Get(numberingSeriesId, serviceHeader);
                    if (persistedNumberingSeries != null)
                    {
                        return persistedNumberingSeries.ProjectedAs<NumberingSeriesDTO>();
                    }

                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Finds the numbering series entries matching the specified numbering series identifier and text criteria.
        /// </summary>
        public PageCollectionInfo<NumberingSeriesEntryDTO> FindNumberingSeriesEntries(Guid numberingSeriesId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            if (numberingSeriesId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    // The specification combines the series id with the text filter, so only
                    // entries of that series are paged, ordered by SequentialId.
                    var spec = NumberingSeriesEntrySpecifications.NumberingSeriesEntryWithNumberingSeriesId(numberingSeriesId, text);
                    var sortOrder = new List<string> { "SequentialId" };
                    var persistedNumberingSeriesEntries = _numberingSeriesEntryRepository.AllMatchingPaged(spec,
                                                                                                  pageIndex,
                                                                                                  pageSize,
                                                                                                  sortOrder,
                                                                                                  true,
                                                                                                  serviceHeader);
                    if (persistedNumberingSeriesEntries != null)
                    {
                        var result = persistedNumberingSeriesEntries.PageCollection.ProjectedAsCollection<NumberingSeriesEntryDTO>();
                        var count = persistedNumberingSeriesEntries.ItemsCount;
                        return new PageCollectionInfo<NumberingSeriesEntryDTO>
                        {
                            PageCollection = result,
                            ItemsCount = count
                        };
                    }

                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Finds the numbering series entry matching the specified identifier.
        /// </summary>
        public NumberingSeriesEntryDTO FindNumberingSeriesEntry(Guid numberingSeriesEntryId, ServiceHeader serviceHeader)
        {
            // An empty Id or an unknown entry both yield null. The read-only scope means no
            // changes are saved.
            if (numberingSeriesEntryId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var persistedNumberingSeriesEntry = _numberingSeriesEntryRepository.Get(numberingSeriesEntryId, serviceHeader);
                    return persistedNumberingSeriesEntry != null ? persistedNumberingSeriesEntry.ProjectedAs<NumberingSeriesEntryDTO>() : null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Allocates the next sequential number given the specified numbering series unique identifier.
        /// </summary>
        public NumberingSeriesEntryDTO AllocateNumberingSeriesEntry(Guid? numberingSeriesId, string reference, ServiceHeader serviceHeader)
        {
            NumberingSeriesEntryDTO numberingSeriesEntryDTO = null;

            // A null id becomes Guid.Empty, and FindNumberingSeries answers that with null. So a
            // null id and an unknown id both end in the exception below.
            var numberingSeriesDTO = FindNumberingSeries(numberingSeriesId ?? Guid.Empty, serviceHeader);
            if (numberingSeriesDTO == null)
            {
                throw new InvalidOperationException(string.Format("numbering series identifier '{0}' is invalid!", numberingSeriesId));
            }
            // The lock is checked on the series as read just above. The UPDATE below filters only
            // on the entry table and does not read the series row again.
            if (numberingSeriesDTO.IsLocked)
            {
                throw new InvalidOperationException("numbering series '" + numberingSeriesDTO.Description + "' is locked!");
            }

            // Allocation opens its own SqlConnection and runs Dapper directly instead of using the
            // repositories, so the claim is not part of any context scope the caller holds.
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                //Prepare update query
                var updateSql = string.Format(@"UPDATE {0}{1} SET [Status] = 1, [Reference] = @Reference, [ModifiedBy] = @ModifiedBy, [ModifiedDate] = GETDATE()
                          OUTPUT inserted.*
                          WHERE [Id] IN 
                          (
	                          SELECT TOP 1 [Id] FROM {0}{1} WHERE [NumberingSeriesId] = @NumberingSeriesId AND [Status] = 0 
	                          ORDER BY [SequentialId] ASC
                          ) AND [Status] = 0", DefaultSettings.Instance.TablePrefix, _numberingSeriesEntryRepository.Pluralize());

                // The inner SELECT finds the Id of the series' status-0 entry with the lowest
                // SequentialId. The outer UPDATE sets that entry to status 1 and records the
                // reference, the user and GETDATE(). It repeats the Status = 0 test, so a row
                // whose status changed in the meantime is not claimed. OUTPUT inserted.* returns
                // the updated row, which Dapper maps onto the DTO by column name. TOP 1 plus the
                // Id match means at most one row comes back.
                numberingSeriesEntryDTO = connection.QuerySingleOrDefault<NumberingSeriesEntryDTO>(updateSql,
                                                                                                   new
                                                                                                   {
                                                                                                       NumberingSeriesId = numberingSeriesDTO.Id,
                                                                                                       Reference = reference,
                                                                                                       ModifiedBy = serviceHeader.ApplicationUserName
                                                                                                   });
            }

            // No returned row means nothing was claimed, for example because no status-0 entry
            // remains. This is reported as an exception, never returned as null.
            if (numberingSeriesEntryDTO == null)
            {
                throw new InvalidOperationException("cannot allocate numbering series for <" + numberingSeriesDTO.Description + "><" + reference + ">");
            }

            return numberingSeriesEntryDTO;
        }

        #endregion INumberingSeriesAppService Members


        #region Private Methods

        /// <summary>
        /// Rebuilds the whole entry pool of a series from the DTO's FirstNumber, NextNumber and
        /// LastNumber. Returns the bulk insert's result, or false when nothing was inserted.
        /// </summary>
        private bool SeedNumberingSeriesEntries(NumberingSeriesDTO numberingSeriesDTO, ServiceHeader serviceHeader)
        {
            var result = false;

            if (numberingSeriesDTO == null)
            {
                return result;
            }

            // The gap between FirstNumber and NextNumber becomes the step between seeded numbers.
            // For example, First 10 and Next 15 give a step of 5.
            var sequentialOffset = numberingSeriesDTO.NextNumber - numberingSeriesDTO.FirstNumber;

            // A zero or negative step would never move the loop toward LastNumber, so seeding
            // stops here, before any existing entries are deleted.
            if (sequentialOffset <= 0)
            {
                return result;
            }

            //Delete all numbering series entries associated with the numbering series
            DeleteNumberingSeriesEntries(numberingSeriesDTO.Id, serviceHeader);

            {
                //Create new numbering series entries for the given numbering series
                var newNumberingSeriesEntries = new List<NumberingSeriesEntry>();

                // Runs after the old entries have been deleted, so reseeding does not add to them.
                // Worked example: First 10, Next 15 and Last 30 give step 5 and entries 10, 15,
                // 20, 25 and 30, each marked free and stamped with the calling user. If
                // FirstNumber is above LastNumber, no entries are built.
                for (var i = numberingSeriesDTO.FirstNumber; i <= numberingSeriesDTO.LastNumber; i += sequentialOffset)
                {
                    var numberingSeriesEntry = NumberingSeriesEntryFactory.CreateNumberingSeriesEntry(numberingSeriesDTO.Id, i);
                    numberingSeriesEntry.Status = (byte)NumberingSeriesEntryStatus.Free; //Signals this entry is free
                    numberingSeriesEntry.CreatedBy = serviceHeader.ApplicationUserName;

                    newNumberingSeriesEntries.Add(numberingSeriesEntry);

                    // Stops once another step would pass LastNumber, so i never exceeds LastNumber
                    // and the increment cannot wrap near the type's maximum. With step 5 and Last
                    // 28, the loop breaks after adding 25 (25 > 23), and no entry for 28 is
                    // created.
                    if (i > numberingSeriesDTO.LastNumber - sequentialOffset)
                    {
                        break;
                    }
                }

                if (newNumberingSeriesEntries.Any())
                {
                    // Copies each entity into a flat bulk-copy DTO that carries the entity's own
                    // Id, CreatedBy and CreatedDate values, so the inserted rows match what was
                    // built above.
                    var bcpBatchEntries = new List<NumberingSeriesEntryBulkCopyDTO>();
                    try
                    {
                        newNumberingSeriesEntries.ForEach(numberingSeriesEntry =>
                        {
                            var numberingSeriesEntryBulkCopyDTO = new NumberingSeriesEntryBulkCopyDTO
                            {
                                Id = numberingSeriesEntry.Id,
                                NumberingSeriesId = numberingSeriesEntry.NumberingSeriesId,
                                SequentialNumber = numberingSeriesEntry.SequentialNumber,
                                Status = numberingSeriesEntry.Status,
                                Reference = numberingSeriesEntry.Reference,
                                CreatedBy = numberingSeriesEntry.CreatedBy,
                                CreatedDate = numberingSeriesEntry.CreatedDate
                            };
                            bcpBatchEntries.Add(numberingSeriesEntryBulkCopyDTO);
                        });
                    }
                    finally
                    {
                        //Save list of numbering series entries using the BulkCopy method
                        if (bcpBatchEntries.Any())
                        {
                            // Because this runs in finally, any entries converted before an
                            // exception in the loop are still inserted, and the exception then
                            // continues to the caller. If none were converted, result stays false.
                            result = _sqlCommandAppService.BulkInsert(string.Format("{0}{1}", DefaultSettings.Instance.TablePrefix, _numberingSeriesEntryRepository.Pluralize()), bcpBatchEntries, serviceHeader);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Removes every entry of the series with one raw DELETE on its own connection and returns
        /// the affected row count. The seeding caller does not use that count.
        /// </summary>
        private int DeleteNumberingSeriesEntries(Guid numberingSeriesId, ServiceHeader serviceHeader)
        {
            using (var connection = new SqlConnection(_configurationService.GetConnectionString(serviceHeader)))
            {
                // Builds the table name from the same prefix and pluralized name as the allocation
                // UPDATE and the bulk insert, so all three address the same table.
                var sqlCommand = string.Format(@"DELETE 
	                  FROM {0}{1} 
	                  WHERE NumberingSeriesId=@NumberingSeriesId"
                  , DefaultSettings.Instance.TablePrefix, _numberingSeriesEntryRepository.Pluralize());

                return connection.Execute(sqlCommand,
                                          new
                                          {
                                              NumberingSeriesId = numberingSeriesId
                                          });
            }
        }

        #endregion Private Methods
    }
}
