/*
 * Creates, updates and looks up morgue technicians. Input is validated by projecting the DTO to
 * MorgueTechnicianBindingModel and checking that model. Writes then build an entity through the
 * factory, apply the lock flag, and add or merge it within a read-write scope before saving. Reads
 * run in a read-only scope and let the repository project straight to DTOs.
 */
namespace Application.MainBoundedContext.MorgueModule.Services
{
    using System;
    using System.Collections.Generic;
    #region Using

    using System.Linq;
    using System.Threading.Tasks;

    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.MorgueModule;
    using Application.MainBoundedContext.DTO.Extensions;

    using Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueTechnicianAgg;
    using Domain.Seedwork;
    using Domain.Seedwork.Specification;

    using Infrastructure.Crosscutting.Framework.Utils;

    using Valrezo.EntityFramework.Interfaces;
    #endregion

    public class MorgueTechnicianAppService : IMorgueTechnicianAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<MorgueTechnician> _morgueTechnicianRepository;

        public MorgueTechnicianAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<MorgueTechnician> morgueTechnicianRepository)
        {
            // Both dependencies are required and rejected when null, so later methods use the
            // fields without checks.
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (morgueTechnicianRepository == null)
            {
                throw new ArgumentNullException("morgueTechnicianRepository");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _morgueTechnicianRepository = morgueTechnicianRepository;
        }

        /// <summary>
        /// Validation runs on a binding-model projection of the DTO rather than on the DTO itself.
        /// Any errors are joined with newlines into one InvalidOperationException before a scope is
        /// opened.
        /// </summary>
        public async Task<MorgueTechnicianDTO> AddNewMorgueTechnicianAsync(
            MorgueTechnicianDTO morgueTechnicianDTO,
            ServiceHeader serviceHeader)
        {
            // Biding Model Validations
            var validator = morgueTechnicianDTO.ProjectedAs<MorgueTechnicianBindingModel>();
            validator.ValidateAll();
            if (validator.HasErrors)
            {
                throw new InvalidOperationException(
                    string.Join(Environment.NewLine, validator.ErrorMessages));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The salutation enum is passed as its integer value. The lock flag is applied
                // separately because the factory does not take it.
                var morgueTechnician = MorgueTechnicianFactory.CreateMorgueTechnician(
                    (int)morgueTechnicianDTO.Salutation, morgueTechnicianDTO.FirstName, morgueTechnicianDTO.OtherNames);

                if (morgueTechnicianDTO.IsLocked)
                {
                    morgueTechnician.Lock();
                }
                else
                {
                    morgueTechnician.UnLock();
                }

                _morgueTechnicianRepository.Add(morgueTechnician, serviceHeader);

                // The change count is ignored; the new entity is projected back so the caller
                // receives its Id.
                await dbContextScope.SaveChangesAsync(serviceHeader);
                return morgueTechnician.ProjectedAs<MorgueTechnicianDTO>();
            }
        }

        /// <summary>
        /// Returns false when no technician has the DTO's Id; otherwise it returns true for any
        /// non-negative save count, including zero changes.
        /// </summary>
        public async Task<bool> UpdateMorgueTechnicianAsync(
            MorgueTechnicianDTO morgueTechnicianDTO,
            ServiceHeader serviceHeader)
        {
            // Biding Model Validations
            var validator = morgueTechnicianDTO.ProjectedAs<MorgueTechnicianBindingModel>();
            validator.ValidateAll();
            if (validator.HasErrors)
            {
                throw new InvalidOperationException(
                    string.Join(Environment.NewLine, validator.ErrorMessages));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var persisted = await _morgueTechnicianRepository.GetAsync(
                    morgueTechnicianDTO.Id, serviceHeader);

                if (persisted != null)
                {
                    // A new entity built from the DTO is merged onto the loaded one by the
                    // repository, instead of this method editing the loaded entity field by field.
                    var morgueTechnician = MorgueTechnicianFactory.CreateMorgueTechnician(
                        (int)morgueTechnicianDTO.Salutation, morgueTechnicianDTO.FirstName, morgueTechnicianDTO.OtherNames);

                    if (morgueTechnicianDTO.IsLocked)
                    {
                        morgueTechnician.Lock();
                    }
                    else
                    {
                        morgueTechnician.UnLock();
                    }

                    _morgueTechnicianRepository.Merge(persisted, morgueTechnician, serviceHeader);
                    return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                }

                return false;
            }
        }

        public async Task<PageCollectionInfo<MorgueTechnicianDTO>> FindMorgueTechniciansAsync(
            string text,
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Filters by text, orders by SequentialId, and returns the repository's paged DTO
                // result as is, with no null handling here.
                var specification = MorgueTechnicianSpecifications.FullText(text);
                var sortingOptions = new List<string> { "SequentialId" };
                return await _morgueTechnicianRepository.AllMatchingPagedAsync<MorgueTechnicianDTO>(
                        specification, pageIndex, pageSize, sortingOptions, true, serviceHeader);
            }
        }

        public async Task<MorgueTechnicianDTO> FindMorgueTechnicianAsync(
            Guid morgueTechnicianId,
            ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The repository projects directly to the DTO, and this method makes no null check
                // of its own.
                return await _morgueTechnicianRepository.GetAsync<MorgueTechnicianDTO>(
                    morgueTechnicianId, serviceHeader);
            }
        }
    }
}
