/*
 * Stores and reads a customer's biometric exemptions, each pairing a customer with a transaction
 * code. UpdateBiometricExemptionCollection brings the stored set into line with a supplied list.
 * It first loads the current rows through FindBiometricExemptionCollection. It then adds and
 * removes entities inside one writable scope and saves once at the end. The lookups open read-only
 * scopes, and FindCachedBiometricExemptionCollection puts a cache in front of the transaction-code
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.RegistryModule.Aggregates.BiometricExemptionAgg;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    /// <summary>
    /// Represents the service implementation for the BiometricExemption aggregate root.
    /// </summary>
    public class BiometricExemptionAppService : IBiometricExemptionAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly Domain.Seedwork.IRepository<BiometricExemption> _biometricExemptionRepository;
        private readonly IAppCache _appCache;

        /// <summary>
        /// Each dependency is checked up front, so a missing one fails here with
        /// ArgumentNullException rather than later inside a scope.
        /// </summary>
        public BiometricExemptionAppService(IDbContextScopeFactory dbContextScopeFactory, Domain.Seedwork.IRepository<BiometricExemption> biometricExemptionRepository, IAppCache appCache)
        {
            if (dbContextScopeFactory == null) { throw new ArgumentNullException("dbContextScopeFactory"); }
            if (biometricExemptionRepository == null) { throw new ArgumentNullException("biometricExemptionRepository"); }
            if (appCache == null) { throw new ArgumentNullException("appCache"); }

            _dbContextScopeFactory = dbContextScopeFactory;
            _biometricExemptionRepository = biometricExemptionRepository;
            _appCache = appCache;
        }

        public bool UpdateBiometricExemptionCollection(Guid customerId, List<BiometricExemptionDTO> biometricExemptionCollection, ServiceHeader serviceHeader)
        {
            using (IDbContextScope scope = _dbContextScopeFactory.Create())
            {
                // This read opens its own read-only scope while the writable scope created above
                // is still open.
                List<BiometricExemptionDTO> currentBiometricExemptionCollection = FindBiometricExemptionCollection(customerId, serviceHeader);

                // When nothing is stored yet, the else branch simply adds every incoming item.
                if (currentBiometricExemptionCollection != null && currentBiometricExemptionCollection.Any())
                {
                    IEnumerable<BiometricExemptionDTO> collection1 = (currentBiometricExemptionCollection ?? new List<BiometricExemptionDTO>()).Select(c => c);
                    IEnumerable<BiometricExemptionDTO> collection2 = (biometricExemptionCollection ?? new List<BiometricExemptionDTO>()).Select(c => c);
                    // Matching uses BiometricExemptionDTOEqualityComparer, not reference equality.
                    // Intersect yields the stored instances, so their Ids come from existing rows.
                    IEnumerable<BiometricExemptionDTO> theIntersection = collection1.Intersect(collection2, new BiometricExemptionDTOEqualityComparer());

                    // If stored is {A,B} and incoming is {B,C}, the intersection is {B}. C is then
                    // added and A is removed, while B is left untouched. A null incoming list
                    // counts as empty, so every stored row is removed.
                    IEnumerable<BiometricExemptionDTO> biometricExemptionCollectionToBeAdded = collection2.Except(theIntersection, new BiometricExemptionDTOEqualityComparer());
                    IEnumerable<BiometricExemptionDTO> biometricExemptionCollectionToBeRemoved = collection1.Except(theIntersection, new BiometricExemptionDTOEqualityComparer());

                    foreach (BiometricExemptionDTO biometricExemptionDTO in biometricExemptionCollectionToBeAdded)
                    {
                        // The new entity takes CustomerId from each DTO, not from the customerId
                        // argument.
                        BiometricExemption biometricExemption = BiometricExemptionFactory.CreateBiometricExemption(biometricExemptionDTO.CustomerId, (int)biometricExemptionDTO.TransactionCode);
                        _biometricExemptionRepository.Add(biometricExemption, serviceHeader);
                    }

                    foreach (BiometricExemptionDTO biometricExemptionDTO in biometricExemptionCollectionToBeRemoved)
                    {
                        // The entity is reloaded by Id before removal, and an Id that no longer
                        // resolves is skipped.
                        BiometricExemption biometricExemptionToBeRemoved = _biometricExemptionRepository.Get(biometricExemptionDTO.Id, serviceHeader);
                        if (biometricExemptionToBeRemoved != null)
                        {
                            _biometricExemptionRepository.Remove(biometricExemptionToBeRemoved, serviceHeader);
                        }
                    }
                }
                else
                {
                    foreach (BiometricExemptionDTO biometricExemptionDTO in biometricExemptionCollection)
                    {
                        BiometricExemption biometricExemption = BiometricExemptionFactory.CreateBiometricExemption(biometricExemptionDTO.CustomerId, (int)biometricExemptionDTO.TransactionCode);
                        _biometricExemptionRepository.Add(biometricExemption, serviceHeader);
                    }
                }

                // Adds and removals are written together in this single SaveChanges. The result is
                // true for any non-negative count, including zero when nothing changed.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        public List<BiometricExemptionDTO> FindBiometricExemptionCollection(Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<BiometricExemption> spec = BiometricExemptionSpecifications.BiometricExemptionWithCustomerId(customerId);
                // The repository projects matching entities straight to DTOs for this customer,
                // covering every transaction code.
                return _biometricExemptionRepository.AllMatching<BiometricExemptionDTO>(spec, serviceHeader);
            }
        }

        public List<BiometricExemptionDTO> FindBiometricExemptionCollection(Guid customerId, int biometricExemptionType, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<BiometricExemption> spec = BiometricExemptionSpecifications.BiometricExemptionWithCustomerIdAndTransactionCode(customerId, biometricExemptionType);
                // Unlike the overload above, this fetches entities first and projects them
                // afterwards.
                var biometricExemptionCollection = _biometricExemptionRepository.AllMatching(spec, serviceHeader);
                if (biometricExemptionCollection != null)
                {
                    return biometricExemptionCollection.ProjectedAsCollection<BiometricExemptionDTO>();
                }

                // A null repository result is passed on as null instead of an empty list.
                return null;
            }
        }

        public List<BiometricExemptionDTO> FindCachedBiometricExemptionCollection(Guid customerId, int biometricExemptionType, ServiceHeader serviceHeader)
        {
            // The key joins the application domain name, customer and exemption type, so each
            // combination is cached separately. On a miss, LazyCache runs the database lookup and
            // stores its result, which may be null, under that key.
            return _appCache.GetOrAdd($"{serviceHeader.ApplicationDomainName}_BiometricExemptionCollectionByCustomer_{customerId}_AndExemptionType_{biometricExemptionType}", () => FindBiometricExemptionCollection(customerId, biometricExemptionType, serviceHeader));
        }
    }
}
