/*
 * Keeps the message type indicators stored for one alternate channel type in step with a list
 * supplied by the caller, and reads that set back either straight from the repository or through
 * an application cache. The update reads the stored rows, compares them with the incoming list
 * using a DTO equality comparer to find rows to add and rows to remove, queues those changes on
 * the repository and commits them together inside one context scope. The cached read builds its
 * key from the caller's application domain and the channel type, so each pairing gets its own
 * entry, and fills a missing entry through the uncached read.
 */
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using System.Collections.Generic;
using Domain.Seedwork.Specification;
using Application.MainBoundedContext.DTO.AlternateChannelsModule;
using Domain.MainBoundedContext.AlternateChannelsModule.Aggregates.AlternateChannelMessageTypeIndicatorAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Linq;
using LazyCache;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
	/// <summary>
	/// Clase &lt;see cref="AlternateChannelMessageTypeIndicatorAppService"/>.
	/// Implementa el objeto de negocio ApplicationService para la entidad AlternateChannelMessageTypeIndicator.
	/// </summary>
	public class AlternateChannelMessageTypeIndicatorAppService : IAlternateChannelMessageTypeIndicatorAppService
	{
		#region Atributos

        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<AlternateChannelMessageTypeIndicator> _alternateChannelMessageTypeIndicatorRepository;
        private readonly IAppCache _appCache;

		#endregion

        #region Constructores

        /// <summary>
        /// Each dependency is checked for null here, so every method can use the fields without
        /// further checks.
        /// </summary>
        public AlternateChannelMessageTypeIndicatorAppService(IDbContextScopeFactory dbContextScopeFactory
                                                              , IRepository<AlternateChannelMessageTypeIndicator> alternateChannelMessageTypeIndicatorRepository
                                                              , IAppCache appCache)
		{
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (alternateChannelMessageTypeIndicatorRepository == null)
                throw new ArgumentNullException("alternateChannelMessageTypeIndicatorRepository");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _alternateChannelMessageTypeIndicatorRepository = alternateChannelMessageTypeIndicatorRepository;
            _appCache = appCache;
		}		
		#endregion

        #region Métodos Públicos

        public bool UpdateAlternateChannelMessageTypeIndicatorCollection(int alternateChannelType, List<AlternateChannelMessageTypeIndicatorDTO> alternateChannelMessageTypeIndicatorCollection, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                // The stored set is read inside the same scope that later saves, so the comparison
                // and the writes share one unit of work.
                var oldAlternateChannelMessageTypeIndicatorCollection = FindAlternateChannelMessageTypeIndicatorCollection(alternateChannelType, serviceHeader);

                // With nothing stored yet there is nothing to compare or delete, so the else
                // branch simply adds every incoming item.
                if ((oldAlternateChannelMessageTypeIndicatorCollection != null) && (oldAlternateChannelMessageTypeIndicatorCollection.Any()))
                {
                    var oldAlternateChannelMessageTypeIndicatorCollection2 = oldAlternateChannelMessageTypeIndicatorCollection ?? new List<AlternateChannelMessageTypeIndicatorDTO>();
                    var alternateChannelMessageTypeIndicatorCollection2 = alternateChannelMessageTypeIndicatorCollection ?? new List<AlternateChannelMessageTypeIndicatorDTO>();

                    var ident = oldAlternateChannelMessageTypeIndicatorCollection2.Select(c => c);
                    var actual = alternateChannelMessageTypeIndicatorCollection2.Select(c => c);
                    // Items count as equal when the comparer says so. For example, stored {A, B}
                    // and incoming {B, C} give intersec {B}, toAdd {C} and toDelete {A}; items in
                    // both lists are left untouched.
                    var intersec = ident.Intersect(actual, new AlternateChannelMessageTypeIndicatorDTOEqualityComparer());
                    var toAdd = actual.Except(intersec, new AlternateChannelMessageTypeIndicatorDTOEqualityComparer());
                    // Except yields elements of its first sequence, so toDelete holds stored DTOs
                    // whose Id identifies the row to load and remove.
                    var toDelete = ident.Except(intersec, new AlternateChannelMessageTypeIndicatorDTOEqualityComparer());

                    foreach (var item in toAdd)
                    {
                        // New entities are built from the incoming DTO's indicator and description
                        // plus the method's channel type, so any Id on the incoming DTO is not
                        // used.
                        var newAlternateChannelMessageTypeIndicator = AlternateChannelMessageTypeIndicatorFactory.CreateAlternateChannelMessageTypeIndicator(alternateChannelType, item.MessageTypeIndicator, item.Description);
                        _alternateChannelMessageTypeIndicatorRepository.Add(newAlternateChannelMessageTypeIndicator, serviceHeader);
                    }

                    foreach (var item in toDelete)
                    {
                        // A row that can no longer be loaded comes back null and is skipped rather
                        // than removed.
                        var alternateChannelMessageTypeIndicator = _alternateChannelMessageTypeIndicatorRepository.Get(item.Id, serviceHeader);
                        if (alternateChannelMessageTypeIndicator != null)
                            _alternateChannelMessageTypeIndicatorRepository.Remove(alternateChannelMessageTypeIndicator, serviceHeader);
                    }
                }
                else
                {
                    foreach (var item in alternateChannelMessageTypeIndicatorCollection)
                    {
                        var newAlternateChannelMessageTypeIndicator = AlternateChannelMessageTypeIndicatorFactory.CreateAlternateChannelMessageTypeIndicator(alternateChannelType, item.MessageTypeIndicator, item.Description);
                        _alternateChannelMessageTypeIndicatorRepository.Add(newAlternateChannelMessageTypeIndicator, serviceHeader);
                    }
                }

                // All queued adds and removes are committed in this single SaveChanges call, and
                // the method returns true when it reports a non-negative count.
                return (scope.SaveChanges(serviceHeader) >= 0);
            }
        }

        public List<AlternateChannelMessageTypeIndicatorDTO> FindAlternateChannelMessageTypeIndicatorCollection(int alternateChannelType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<AlternateChannelMessageTypeIndicator> specification = AlternateChannelMessageTypeIndicatorSpecifications.AlternateChannelMessageTypeIndicatorWithAlternateChannelType(alternateChannelType);

                return _alternateChannelMessageTypeIndicatorRepository.AllMatching<AlternateChannelMessageTypeIndicatorDTO>(specification, serviceHeader);
            }
        }

        public List<AlternateChannelMessageTypeIndicatorDTO> FindCachedAlternateChannelMessageTypeIndicatorCollection(int alternateChannelType, ServiceHeader serviceHeader)
        {
            // For domain name "Sales" and channel type 3 the key is
            // "Sales_AlternateChannelMessageTypeIndicatorCollection_3".
            var key = String.Format("{0}_AlternateChannelMessageTypeIndicatorCollection_{1}", serviceHeader.ApplicationDomainName, alternateChannelType);
            // On a cache miss the delegate runs the repository query and its list is stored under
            // the key; later hits return the cached list without querying.
            return _appCache.GetOrAdd(key, () =>
            {
                var searchResults = FindAlternateChannelMessageTypeIndicatorCollection(alternateChannelType, serviceHeader);
                return searchResults;
            });
        }

		#endregion
	}
}
