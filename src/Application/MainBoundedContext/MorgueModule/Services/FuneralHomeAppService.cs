/*
 * Validates funeral home DTOs, builds domain aggregates from them and persists or reads them
 * through a repository, with each operation in its own database context scope. Writes project the
 * DTO to a binding model and reject it with every error message joined into one exception. They
 * then build an Address value object and a fresh aggregate through the factory, set its lock
 * state, and add or merge it before saving. Reads open read-only scopes and let the repository
 * project straight to DTOs, with paged lists sorted by SequentialId.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.MorgueModule.Aggregates.FuneralHomeAgg;
using Domain.Seedwork;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public class FuneralHomeAppService : IFuneralHomeAppService
    {
        /// <summary>
        /// Every public method opens and disposes its own scope from this factory, so no context is
        /// held between calls.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<FuneralHome> _funeralHomeRepository;

        /// <summary>
        /// Both dependencies are checked here so that the methods below can use them without null
        /// checks.
        /// </summary>
        public FuneralHomeAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<FuneralHome> funeralHomeRepository)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (funeralHomeRepository == null)
            {
                throw new ArgumentNullException("funeralHomeRepository");
            }
            _dbContextScopeFactory = dbContextScopeFactory;
            _funeralHomeRepository = funeralHomeRepository;
        }

        public async Task<FuneralHomeDTO> AddNewFuneralHomeAsync(FuneralHomeDTO funeralHomeDTO, ServiceHeader serviceHeader)
        {
            //Validate
            var funeralHomeBindingModel = funeralHomeDTO.ProjectedAs<FuneralHomeBindingModel>();
            // All rules are evaluated before HasErrors is checked, so the caller gets every
            // failure at once, one per line, in the exception message.
            funeralHomeBindingModel.ValidateAll();
            if (funeralHomeBindingModel.HasErrors)
            {
                throw new System.InvalidOperationException(string.Join(Environment.NewLine, funeralHomeBindingModel.ErrorMessages));
            }

            // Validation throws before this scope is created, so invalid input never reaches the
            // repository or the save.
            using (var scope = _dbContextScopeFactory.Create())
            {
                // Create the Address VO
                var address = new Address(funeralHomeDTO.AddressAddressLine1, funeralHomeDTO.AddressAddressLine2, funeralHomeDTO.AddressStreet, funeralHomeDTO.AddressPostalCode, funeralHomeDTO.AddressCity, funeralHomeDTO.AddressEmail, funeralHomeDTO.AddressLandLine, funeralHomeDTO.AddressMobileLine, funeralHomeDTO.AddressInternet);

                var funeralHome = FuneralHomeFactory.CreateFuneralHome(funeralHomeDTO.Description, address);

                // The lock state is set in both branches, so the aggregate follows the DTO flag
                // whatever state the factory leaves it in.
                if (funeralHomeDTO.IsLocked)
                {
                    funeralHome.Lock();
                }
                else
                {
                    funeralHome.UnLock();
                }

                _funeralHomeRepository.Add(funeralHome, serviceHeader);
                await scope.SaveChangesAsync(serviceHeader);

                // The result is projected from the saved aggregate rather than echoed from the
                // input DTO.
                return funeralHome.ProjectedAs<FuneralHomeDTO>();
            }
        }

        public async Task<bool> UpdateFuneralHomeAsync(FuneralHomeDTO funeralHomeDTO, ServiceHeader serviceHeader)
        {
            var funeralHomeBindingModel = funeralHomeDTO.ProjectedAs<FuneralHomeBindingModel>();
            funeralHomeBindingModel.ValidateAll();
            if (funeralHomeBindingModel.HasErrors)
            {
                throw new System.InvalidOperationException(string.Join(Environment.NewLine, funeralHomeBindingModel.ErrorMessages));
            }
            
            using (var scope = _dbContextScopeFactory.Create())
            {
                // An id with no matching record leads to a false result below rather than an
                // exception.
                var funeralHomeToUpdate = await _funeralHomeRepository.GetAsync(funeralHomeDTO.Id, serviceHeader);

                if (funeralHomeToUpdate != null)
                {
                    // Create the Address VO
                    var address = new Address(funeralHomeDTO.AddressAddressLine1, funeralHomeDTO.AddressAddressLine2, funeralHomeDTO.AddressStreet, funeralHomeDTO.AddressPostalCode, funeralHomeDTO.AddressCity, funeralHomeDTO.AddressEmail, funeralHomeDTO.AddressLandLine, funeralHomeDTO.AddressMobileLine, funeralHomeDTO.AddressInternet);

                    // A separate aggregate is built from the incoming values and handed to Merge
                    // together with the loaded entity, instead of editing the loaded entity
                    // directly.
                    var funeralHome = FuneralHomeFactory.CreateFuneralHome(funeralHomeDTO.Description, address);

                    if (funeralHomeDTO.IsLocked)
                    {
                        funeralHome.Lock();
                    }
                    else
                    {
                        funeralHome.UnLock();
                    }

                    _funeralHomeRepository.Merge(funeralHomeToUpdate, funeralHome, serviceHeader);

                    // The result is true only when the save reports at least one affected row. If
                    // nothing is written, it is false even though the record exists.
                    return await scope.SaveChangesAsync(serviceHeader) > 0;
                }

                return false;
            }
        }

        public async Task<List<FuneralHomeDTO>> FindFuneralHomesAsync(ServiceHeader serviceHeader)
        {
            // The await sits inside the using block, so the read-only scope stays open until the
            // query has completed.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return await _funeralHomeRepository.GetAllAsync<FuneralHomeDTO>(serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<FuneralHomeDTO>> FindFuneralHomesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var filter = FuneralHomeSpecifications.DefaultSpec();
                // Sorting on SequentialId gives paging a stable order, so the same pageIndex and
                // pageSize return the same slice between calls.
                var sortOrder = new List<string>() { "SequentialId" };

                return await _funeralHomeRepository.AllMatchingPagedAsync<FuneralHomeDTO>(filter, pageIndex, pageSize, sortOrder, true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<FuneralHomeDTO>> FindFuneralHomesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // This uses the same paging and sort as the overload above, with the default
                // filter replaced by a full-text match on the given text.
                var filter = FuneralHomeSpecifications.FullText(text);
                var sortOrder = new List<string>() { "SequentialId" };

                return await _funeralHomeRepository.AllMatchingPagedAsync<FuneralHomeDTO>(filter, pageIndex, pageSize, sortOrder, true, serviceHeader);
            }
        }

        public async Task<FuneralHomeDTO> FindFuneralHomeAsync(Guid funeralHomeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The repository does the projection to FuneralHomeDTO while the read-only scope
                // is still open.
                return await _funeralHomeRepository.GetAsync<FuneralHomeDTO>(funeralHomeId, serviceHeader);
            }
        }
    }
}
