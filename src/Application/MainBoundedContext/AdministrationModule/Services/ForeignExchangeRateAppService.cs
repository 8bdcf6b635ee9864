/*
 * Manages foreign exchange rates, each linking a base currency to a quote currency on an effective
 * date with an average rate, through a repository inside database context scopes. Adding refuses a
 * rate whose base, quote and effective date match an existing one. Otherwise it builds the
 * aggregate with ForeignExchangeRateFactory and saves it. Updating changes only the average rate
 * of a loaded rate. Reads open a read-only scope and have the repository project entities to
 * ForeignExchangeRateDTO. A read returns all rates, one rate by Id, or those matching a full-text
 * specification, paged or not.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.ForeignExchangeRateAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    /// <summary>
    /// Foreign Exchange application services
    /// </summary>
    public class ForeignExchangeRateAppService : IForeignExchangeRateAppService
    {
        /// <summary>
        /// Creates the scope around each method's repository work; writes commit through the
        /// scope's SaveChanges.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<ForeignExchangeRate> _foreignExchangeRateRepository;

        public ForeignExchangeRateAppService(IDbContextScopeFactory dbContextScopeFactory,
                                             IRepository<ForeignExchangeRate> foreignExchangeRateRepository)
        {
            // Both dependencies are guarded here, so the methods can use the fields without
            // checking them again.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (foreignExchangeRateRepository == null)
                throw new ArgumentNullException("foreignExchangeRateRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _foreignExchangeRateRepository = foreignExchangeRateRepository;
        }

        /// <summary>
        /// Creates a new ForeignExchangeRate
        /// </summary>
        /// <param name="foreignExchangeRateDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public ForeignExchangeRateDTO AddNewForeignExchangeRate(ForeignExchangeRateDTO foreignExchangeRateDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null, as does a duplicate rate below, and nothing is written in
            // either case.
            if (foreignExchangeRateDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                //Ensure that ForeignExchangeRate doesn't have been created yet?
                var spec = ForeignExchangeRateSpecifications.ForeignExchangeRateCurrencyPairs(foreignExchangeRateDTO.BaseCurrencyId,
                                                                                              foreignExchangeRateDTO.QuoteCurrencyId,
                                                                                              foreignExchangeRateDTO.EffectiveDate);
                // The specification is built from base currency, quote currency and effective
                // date. Any match makes the method return null before anything is added or saved.
                if (_foreignExchangeRateRepository.AllMatchingCount(spec, serviceHeader) != 0)
                    return null;

                //Create a ForeignExchangeRate...
                var foreignExchangeRate = ForeignExchangeRateFactory.CreateForeignExchangeRate(foreignExchangeRateDTO.BaseCurrencyId,
                                                                                               foreignExchangeRateDTO.QuoteCurrencyId,
                                                                                               foreignExchangeRateDTO.EffectiveDate,
                                                                                               foreignExchangeRateDTO.AverageRate);

                // The rate is added and saved in the same scope and only then projected, so the
                // returned DTO reflects the entity after SaveChanges.
                _foreignExchangeRateRepository.Add(foreignExchangeRate, serviceHeader);

                //Saves ForeignExchangeRate
                scope.SaveChanges(serviceHeader);

                //Project ForeignExchangeRate to ForeignExchangeRateDTO
                return foreignExchangeRate.ProjectedAs<ForeignExchangeRateDTO>();
            }
        }

        /// <summary>
        /// Updates a ForeignExchangeRate
        /// </summary>
        /// <param name="foreignExchangeRateDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool UpdateForeignExchangeRate(ForeignExchangeRateDTO foreignExchangeRateDTO, ServiceHeader serviceHeader)
        {
            // An empty Id cannot match a stored rate, so it is rejected before a scope is opened;
            // a rate that cannot be found also yields false below.
            if (foreignExchangeRateDTO == null || foreignExchangeRateDTO.Id == Guid.Empty) return false;

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var foreignExchangeRate = _foreignExchangeRateRepository.Get(foreignExchangeRateDTO.Id, serviceHeader);
                if (foreignExchangeRate != null)
                {
                    // Only AverageRate is copied from the DTO. Base currency, quote currency and
                    // effective date keep their stored values, so the duplicate check used when
                    // adding is not repeated here. The change is made on the entity loaded in this
                    // scope, and the following SaveChanges is the only write.
                    foreignExchangeRate.AverageRate = foreignExchangeRateDTO.AverageRate;

                    //Saves changes
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds one ForeignExchangeRate
        /// </summary>
        /// <param name="foreignExchangeRateId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public ForeignExchangeRateDTO FindForeignExchangeRate(Guid foreignExchangeRateId, ServiceHeader serviceHeader)
        {
            ForeignExchangeRateDTO foreignExchangeRateDTO;

            // The repository returns the rate already projected to ForeignExchangeRateDTO, and the
            // read-only scope is disposed before the DTO is returned.
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
                foreignExchangeRateDTO = _foreignExchangeRateRepository.Get<ForeignExchangeRateDTO>(foreignExchangeRateId, serviceHeader);

            return foreignExchangeRateDTO;
        }

        /// <summary>
        /// Finds many ForeignExchangeRate
        /// </summary>
        public List<ForeignExchangeRateDTO> FindForeignExchangeRates(ServiceHeader serviceHeader)
        {
            List<ForeignExchangeRateDTO> foreignExchangeRatesDTO;

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
                foreignExchangeRatesDTO = _foreignExchangeRateRepository.GetAll<ForeignExchangeRateDTO>(serviceHeader);

            return foreignExchangeRatesDTO;
        }
        /// <summary>
        /// Finds many paginated ForeignExchangeRate
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="text"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public PageCollectionInfo<ForeignExchangeRateDTO> FindForeignExchangeRates(int pageIndex, int pageSize, string text, ServiceHeader serviceHeader)
        {
            PageCollectionInfo<ForeignExchangeRateDTO> pagedForeignExchangeRateDTO;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The text becomes the same full-text specification used by the unpaged overload
                // below, so both filter the same way for the same text.
                var specification = ForeignExchangeRateSpecifications.ForeignExchangeRateFullText(text);

                // SequentialId is the single sort key for paging, passed together with the flag
                // set to true.
                var sortingKeys = new List<string> { "SequentialId" };

                pagedForeignExchangeRateDTO = _foreignExchangeRateRepository.AllMatchingPaged<ForeignExchangeRateDTO>(specification, pageIndex, pageSize, sortingKeys, true,
                                                                                                                      serviceHeader);
            }

            return pagedForeignExchangeRateDTO;
        }

        /// <summary>
        /// Finds many ForeignExchangeRate by a given specification
        /// </summary>
        /// <param name="text"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public List<ForeignExchangeRateDTO> FindForeignExchangeRates(string text, ServiceHeader serviceHeader)
        {
            List<ForeignExchangeRateDTO> foreignExchangeRatesDTO;

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                // Unlike the paged overload, this returns every matching rate in one list, ordered
                // as the repository returns them.
                var spec = ForeignExchangeRateSpecifications.ForeignExchangeRateFullText(text);

                foreignExchangeRatesDTO = _foreignExchangeRateRepository.AllMatching<ForeignExchangeRateDTO>(spec, serviceHeader);
            }

            return foreignExchangeRatesDTO;
        }
    }
}
