/*
 * Manages currency records through a repository inside database context scopes. Writes open a
 * joinable scope, check that the ISO number is not already taken, build the aggregate with
 * CurrencyFactory and save through the scope. Reads open a read-only scope and let the repository
 * project entities straight to CurrencyDTO. Seeding fills the store from every member of the
 * CurrencyCode enumeration, but only when the default specification matches nothing. Adding and
 * updating report an ISO number clash differently: AddNewCurrency returns null, while
 * UpdateCurrency throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.CurrencyAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    /// <summary>
    /// Currency Application Service
    /// </summary>
    public class CurrencyAppService : ICurrencyAppService
    {
        /// <summary>
        /// Creates the scope that each method opens around its repository calls; writes commit
        /// through the scope's SaveChanges, not through the repository.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Currency> _currencyRepository;

        public CurrencyAppService(IDbContextScopeFactory dbContextScopeFactory,
                                  IRepository<Currency> currencyRepository)
        {
            // Both dependencies are checked here, so the methods below use the fields without
            // further null checks.
            if (dbContextScopeFactory == null) 
                throw new ArgumentNullException("dbContextScopeFactory");

            if (currencyRepository == null) 
                throw new ArgumentNullException("currencyRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _currencyRepository = currencyRepository;
        }

        /// <summary>
        /// Seeds the default currencies from http://en.wikipedia.org/wiki/ISO_4217
        /// </summary>
        /// <param name="serviceHeader"></param>
        public bool SeedCurrencies(ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var existingSpec = CurrencySpecifications.DefaultSpec();

                //It performs seeding only if the currency collection is empty..
                if (_currencyRepository.AllMatchingCount(existingSpec, serviceHeader) != 0) return true;

                // Each enum member becomes one currency. CurrencyInfo supplies the English name,
                // symbol and code, and the member's underlying integer becomes the ISO number, so
                // a member with value N is stored with ISONumber N.
                foreach (var currencyCode in Enum.GetValues(typeof(CurrencyCode)).Cast<CurrencyCode>())
                {
                    var currencyInfo = new CurrencyInfo(currencyCode);
                    var currency = CurrencyFactory.CreateCurrency(currencyInfo.EnglishName, currencyInfo.Symbol, currencyInfo.Code, (int)currencyCode);

                    _currencyRepository.Add(currency, serviceHeader);
                }

                // Nothing is saved until every currency has been added, so all seeded currencies
                // are written by this single SaveChanges call on the scope.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Creates a new Currency
        /// </summary>
        /// <param name="currencyDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public CurrencyDTO AddNewCurrency(CurrencyDTO currencyDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null, the same result as an ISO number clash below, so callers
            // cannot tell the two cases apart from the return value.
            if (currencyDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                //Ensure that there isn't an existing 'ISONumber'...
                var spec = CurrencySpecifications.CurrencyISONumber(currencyDTO.ISONumber);
                // Only the ISO number is checked for uniqueness; description, symbol and ISO code
                // may repeat. Example: adding ISONumber 7 while a stored currency already has 7
                // returns null and saves nothing.
                if (_currencyRepository.AllMatchingCount(spec, serviceHeader) != 0)
                    return null;

                //Create a currency aggregate...
                var currency = CurrencyFactory.CreateCurrency(currencyDTO.Description, currencyDTO.Symbol, currencyDTO.ISOCode, currencyDTO.ISONumber);
                // The lock state is set explicitly in both branches, so the new aggregate follows
                // the DTO's IsLocked flag whatever state the factory starts it in.
                if (currencyDTO.IsLocked)
                    currency.Lock();
                else
                    currency.UnLock();

                _currencyRepository.Add(currency, serviceHeader);

                //Saves Currency
                scope.SaveChanges(serviceHeader);

                //Project Currency to CurrencyDTO
                return currency.ProjectedAs<CurrencyDTO>();
            }
        }

        /// <summary>
        /// Updates a Currency
        /// </summary>
        /// <param name="currencyDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool UpdateCurrency(CurrencyDTO currencyDTO, ServiceHeader serviceHeader)
        {
            // An empty Id cannot identify a stored currency, so it is rejected before any scope is
            // opened; false is also returned below when no currency has that Id.
            if (currencyDTO == null || currencyDTO.Id == Guid.Empty) return false;

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var currency = _currencyRepository.Get(currencyDTO.Id, serviceHeader);
                if (currency != null)
                {
                    // A separate aggregate is built from the DTO values and later merged into the
                    // loaded one; the DTO's Id is not passed to the factory.
                    var updatedCurrency = CurrencyFactory.CreateCurrency(currencyDTO.Description, currencyDTO.Symbol, currencyDTO.ISOCode, currencyDTO.ISONumber);
                    if (currencyDTO.IsLocked)
                        updatedCurrency.Lock();
                    else
                        updatedCurrency.UnLock();

                    // Example: editing currency A to ISONumber 5 while currency B already has 5
                    // yields the matches {B}, plus A if A already had 5. Removing A and the new
                    // values still leaves B, so the update is refused.
                    var spec = CurrencySpecifications.CurrencyISONumber(updatedCurrency.ISONumber);
                    var list = _currencyRepository.AllMatching(spec, serviceHeader);
                    // The currency being edited, and currencies that the comparer treats as equal
                    // to the new values, are dropped from the matches. Any match left over means
                    // the ISO number already belongs to another currency, and an exception is
                    // thrown instead of returning false.
                    if (list != null)
                        if (list.Except(new List<Currency> { currency, updatedCurrency }, new CurrencyEqualityComparer()).Any())
                            throw new InvalidOperationException(
                                String.Format("Sorry, but currency number '{0}' has already been assigned to {1}!",
                                              updatedCurrency.ISONumber, String.Join(",", list.Select(x => x.Description))));

                    // The loaded currency and the newly built one are both handed to the
                    // repository's Merge, and the save below writes the outcome.
                    _currencyRepository.Merge(currency, updatedCurrency, serviceHeader);

                    //Saves changes
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds one Currency
        /// </summary>
        /// <param name="currencyId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public CurrencyDTO FindCurrency(Guid currencyId, ServiceHeader serviceHeader)
        {
            CurrencyDTO currencyDTO;

            // The repository projects the entity to CurrencyDTO inside the read-only scope, and
            // the DTO is returned after the scope is disposed.
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
                currencyDTO = _currencyRepository.Get<CurrencyDTO>(currencyId, serviceHeader);

            return currencyDTO;
        }

        /// <summary>
        /// Finds many Currencies
        /// </summary>
        public List<CurrencyDTO> FindCurrencies(ServiceHeader serviceHeader)
        {
            List<CurrencyDTO> currenciesDTO;

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
                currenciesDTO = _currencyRepository.GetAll<CurrencyDTO>(serviceHeader);

            return currenciesDTO;
        }
        /// <summary>
        /// Finds many paginated Currencies
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="text"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public PageCollectionInfo<CurrencyDTO> FindCurrencies(int pageIndex, int pageSize, string text, ServiceHeader serviceHeader)
        {
            PageCollectionInfo<CurrencyDTO> pagedCurrencyDTO;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CurrencySpecifications.CurrencyFullText(text);

                // SequentialId is the only sort key, giving every page request the same ordering
                // of the filtered currencies.
                var sortingKeys = new List<string> { "SequentialId" };

                pagedCurrencyDTO = _currencyRepository.AllMatchingPaged<CurrencyDTO>(specification, pageIndex, pageSize, sortingKeys, true,
                                                                                          serviceHeader);
            }

            return pagedCurrencyDTO;
        }

        /// <summary>
        /// Finds many Currencies by a given specification
        /// </summary>
        /// <param name="text"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public List<CurrencyDTO> FindCurrencies(string text, ServiceHeader serviceHeader)
        {
            List<CurrencyDTO> currenciesDTO;

            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var spec = CurrencySpecifications.CurrencyFullText(text);

                currenciesDTO = _currencyRepository.AllMatching<CurrencyDTO>(spec, serviceHeader);
            }

            return currenciesDTO;
        }
    }
}
