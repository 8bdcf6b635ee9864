/*
 * Handles create, read, search and update requests for temporary employees, turning flat DTOs into
 * domain objects and back. Each write validates the DTO first, then opens a writable scope from
 * the scope factory, builds Address and Individual value objects, has the factory create the
 * entity, and stages it with the repository before SaveChangesAsync commits it. Each read opens a
 * read-only scope and projects the repository's entities to DTOs. An update loads the stored
 * entity, builds a fresh entity from the DTO, and merges the fresh one into the loaded one. Image
 * ids are carried over from the stored entity.
 */
namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.TemporaryEmployeeAgg;
    using Valrezo.EntityFramework.Interfaces;
    using Seedwork;
    using Domain.Seedwork;
    using DTO;
    using DTO.HumanResourcesModule;
    using DTO.Extensions;
    using Domain.MainBoundedContext.ValueObjects;
    using Infrastructure.Crosscutting.Framework.Utils;

    public class TemporaryEmployeeAppService : ITemporaryEmployeeAppService
    {
        /// <summary>
        /// Opens a unit of work around each method, writable for add and update and read-only for
        /// lookups; the repository calls run inside that open scope.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<TemporaryEmployee> _temporaryEmployeeRepository;

        public TemporaryEmployeeAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<TemporaryEmployee> temporaryEmployeeRepository)
        {
            // Both dependencies are checked here, so a missing registration fails when the service
            // is built rather than on its first use.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (temporaryEmployeeRepository == null)
                throw new ArgumentNullException("temporaryEmployeeRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _temporaryEmployeeRepository = temporaryEmployeeRepository;
        }

        public async Task<TemporaryEmployeeDTO> AddNewTemporaryEmployeeAsync(TemporaryEmployeeDTO temporaryEmployeeDTO, ServiceHeader serviceHeader)
        {
            // A null DTO yields null instead of an exception, so callers must treat null as
            // "nothing added".
            if (temporaryEmployeeDTO == null)
                return null;

            // Validation runs before any scope is opened, so invalid input never reaches the
            // database; all error messages are joined with newlines into one exception message.
            temporaryEmployeeDTO.ValidateAll();
            if (temporaryEmployeeDTO.HasErrors)
                throw new InvalidOperationException(String.Join(Environment.NewLine, temporaryEmployeeDTO.ErrorMessages));

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Only the eight address fields listed here are taken from the DTO; the argument
                // order must match the Address constructor, since several adjacent parameters are
                // plain strings.
                var address = new Address(temporaryEmployeeDTO.AddressAddressLine1, temporaryEmployeeDTO.AddressAddressLine2, temporaryEmployeeDTO.AddressStreet, temporaryEmployeeDTO.AddressPostalCode, temporaryEmployeeDTO.AddressCity,                     temporaryEmployeeDTO.AddressEmail, temporaryEmployeeDTO.AddressLandLine, temporaryEmployeeDTO.AddressMobileLine);

                // The (int) casts hand the Individual constructor the raw numeric value of each
                // DTO field. The cast itself does not check that the value is defined.
                var individual = new Individual((int)temporaryEmployeeDTO.IndividualType, (int)temporaryEmployeeDTO.IndividualGender, (int)temporaryEmployeeDTO.IndividualSalutation, temporaryEmployeeDTO.IndividualFirstName, temporaryEmployeeDTO.IndividualLastName, temporaryEmployeeDTO.IndividualBirthDate, (int)temporaryEmployeeDTO.IndividualNationality, (int)temporaryEmployeeDTO.IndividualIdentityCardType,temporaryEmployeeDTO.IndividualIdentityCardNumber, temporaryEmployeeDTO.IndividualIdentityCardSerialNumber, (int)temporaryEmployeeDTO.IndividualMaritalStatus, (int)temporaryEmployeeDTO.IndividualEducationLevel, temporaryEmployeeDTO.IndividualEmploymentDesignation, (int)temporaryEmployeeDTO.IndividualEmploymentTermsOfService, temporaryEmployeeDTO.IndividualEmploymentDate, (int)temporaryEmployeeDTO.IndividualDisabilityType, temporaryEmployeeDTO.IndividualHudumaNumber, (int)temporaryEmployeeDTO.IndividualRetirementAge);

                var temporaryEmployee = TemporaryEmployeeFactory.CreateTemporaryEmployee(temporaryEmployeeDTO.BranchId, temporaryEmployeeDTO.DesignationId, temporaryEmployeeDTO.DepartmentId, individual, address,temporaryEmployeeDTO.PersonalIdentificationNumber, temporaryEmployeeDTO.NationalSocialSecurityFundNumber, temporaryEmployeeDTO.NationalHospitalInsuranceFundNumber, temporaryEmployeeDTO.BloodGroup, temporaryEmployeeDTO.EmploymentStatus,  temporaryEmployeeDTO.HireDate, temporaryEmployeeDTO.ReleaseDate, temporaryEmployeeDTO.Remarks);
                // Each new employee gets four fresh sequential GUIDs as image reference ids. The
                // update path keeps these once set.
                temporaryEmployee.PassportImageId = IdentityGenerator.NewSequentialGuid();
                temporaryEmployee.SignatureImageId = IdentityGenerator.NewSequentialGuid();
                temporaryEmployee.IdentityCardBackSideImageId = IdentityGenerator.NewSequentialGuid();
                temporaryEmployee.IdentityCardFrontSideImageId = IdentityGenerator.NewSequentialGuid();

                // Lock state is set explicitly in both branches, so the stored entity follows the
                // DTO whatever state the factory gave it.
                if (temporaryEmployeeDTO.IsLocked)
                    temporaryEmployee.Lock();
                else temporaryEmployee.UnLock();

                // This only stages the entity; nothing is written until SaveChangesAsync below.
                _temporaryEmployeeRepository.Add(temporaryEmployee, serviceHeader);

                // Any non-negative save count, zero included, returns the projected DTO. Only a
                // negative count returns null.
                return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0 ? temporaryEmployee.ProjectedAs<TemporaryEmployeeDTO>() : null;
            }
        }

        public async Task<TemporaryEmployeeDTO> FindTemporaryEmployeeAsync(Guid temporaryEmployeeId, ServiceHeader serviceHeader)
        {
            // An empty id short-circuits to null without opening a scope or querying.
            if (temporaryEmployeeId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var temporaryEmployee = await _temporaryEmployeeRepository.GetAsync(temporaryEmployeeId, serviceHeader);
                if (temporaryEmployee != null)
                    return temporaryEmployee.ProjectedAs<TemporaryEmployeeDTO>();

                return null;
            }
        }
        public async Task<List<TemporaryEmployeeDTO>> FindTemporaryEmployeesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var temporaryEmployees = await _temporaryEmployeeRepository.GetAllAsync(serviceHeader);
                // An empty result is returned as null, not as an empty list, so callers must
                // handle null for "no employees".
                if (temporaryEmployees != null && temporaryEmployees.Any())
                    return temporaryEmployees.ProjectedAsCollection<TemporaryEmployeeDTO>();

                return null;
            }
        }
        public async Task<PageCollectionInfo<TemporaryEmployeeDTO>> FindTemporaryEmployeesAsync(string text, int temporaryEmployeeFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Text and the integer filter both feed one specification. Pages are ordered by
                // SequentialId so page boundaries stay stable between calls.
                var criteria = TemporaryEmployeeSpecifications.TemporaryEmployeeFullText(text, temporaryEmployeeFilter);
                var orderBy = new List<string> {"SequentialId"};
                var pagedTemporaryEmployees = await _temporaryEmployeeRepository.AllMatchingPagedAsync(criteria, pageIndex, pageSize, orderBy, true, serviceHeader);
                if (pagedTemporaryEmployees != null)
                {
                    var temporaryEmployeeCollection = pagedTemporaryEmployees.PageCollection.ProjectedAsCollection<TemporaryEmployeeDTO>();
                    // ItemsCount is copied from the repository's result, not recomputed from the
                    // projected page.
                    var itemsCount = pagedTemporaryEmployees.ItemsCount;
                    var pageCollection = new PageCollectionInfo<TemporaryEmployeeDTO> { PageCollection = temporaryEmployeeCollection, ItemsCount = itemsCount };
                    return pageCollection;
                }
                return null;
            }
        }

        public async Task<bool> UpdateTemporaryEmployeeAsync(TemporaryEmployeeDTO temporaryEmployeeDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns false without validating or touching the database.
            if (temporaryEmployeeDTO == null)
                return false;

            temporaryEmployeeDTO.ValidateAll();
            if (temporaryEmployeeDTO.HasErrors)
                throw new InvalidOperationException(String.Join(Environment.NewLine, temporaryEmployeeDTO.ErrorMessages));

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The stored entity is loaded by the DTO's Id inside the writable scope, so the
                // merge and save below work on the same unit of work.
                var temporaryEmployee = await _temporaryEmployeeRepository.GetAsync(temporaryEmployeeDTO.Id, serviceHeader);

                if (temporaryEmployee != null)
                {
                    var address = new Address(temporaryEmployeeDTO.AddressAddressLine1, temporaryEmployeeDTO.AddressAddressLine2, temporaryEmployeeDTO.AddressStreet, temporaryEmployeeDTO.AddressPostalCode, temporaryEmployeeDTO.AddressCity,                     temporaryEmployeeDTO.AddressEmail, temporaryEmployeeDTO.AddressLandLine, temporaryEmployeeDTO.AddressMobileLine);

                    var individual = new Individual((int)temporaryEmployeeDTO.IndividualType, (int)temporaryEmployeeDTO.IndividualGender, (int)temporaryEmployeeDTO.IndividualSalutation, temporaryEmployeeDTO.IndividualFirstName, temporaryEmployeeDTO.IndividualLastName, temporaryEmployeeDTO.IndividualBirthDate, (int)temporaryEmployeeDTO.IndividualNationality, (int)temporaryEmployeeDTO.IndividualIdentityCardType, temporaryEmployeeDTO.IndividualIdentityCardNumber, temporaryEmployeeDTO.IndividualIdentityCardSerialNumber, (int)temporaryEmployeeDTO.IndividualMaritalStatus, (int)temporaryEmployeeDTO.IndividualEducationLevel, temporaryEmployeeDTO.IndividualEmploymentDesignation, (int)temporaryEmployeeDTO.IndividualEmploymentTermsOfService, temporaryEmployeeDTO.IndividualEmploymentDate, (int)temporaryEmployeeDTO.IndividualDisabilityType, temporaryEmployeeDTO.IndividualHudumaNumber, (int)temporaryEmployeeDTO.IndividualRetirementAge);

                    // Rather than editing the loaded entity field by field, a complete replacement
                    // is built from the DTO and merged in. Any field the factory does not set will
                    // come from the replacement's defaults.
                    var temporaryEmployeeUpdated = TemporaryEmployeeFactory.CreateTemporaryEmployee(temporaryEmployeeDTO.BranchId, temporaryEmployeeDTO.DesignationId, temporaryEmployeeDTO.DepartmentId, individual, address, temporaryEmployeeDTO.PersonalIdentificationNumber, temporaryEmployeeDTO.NationalSocialSecurityFundNumber, temporaryEmployeeDTO.NationalHospitalInsuranceFundNumber, temporaryEmployeeDTO.BloodGroup, temporaryEmployeeDTO.EmploymentStatus, temporaryEmployeeDTO.HireDate, temporaryEmployeeDTO.ReleaseDate, temporaryEmployeeDTO.Remarks);
                    // Stored image ids win; a new GUID is made only when the stored id is null.
                    // For example, a stored PassportImageId X stays X, while a null one gets a
                    // fresh GUID.
                    temporaryEmployeeUpdated.PassportImageId = temporaryEmployee.PassportImageId ?? IdentityGenerator.NewSequentialGuid();
                    temporaryEmployeeUpdated.SignatureImageId = temporaryEmployee.SignatureImageId ?? IdentityGenerator.NewSequentialGuid();
                    temporaryEmployeeUpdated.IdentityCardBackSideImageId = temporaryEmployee.IdentityCardBackSideImageId ?? IdentityGenerator.NewSequentialGuid();
                    temporaryEmployeeUpdated.IdentityCardFrontSideImageId = temporaryEmployee.IdentityCardFrontSideImageId ?? IdentityGenerator.NewSequentialGuid();

                    if (temporaryEmployeeDTO.IsLocked)
                        temporaryEmployeeUpdated.Lock();
                    else temporaryEmployeeUpdated.UnLock();

                    // Merge takes the loaded entity first and the replacement second; swapping
                    // them would reverse which values are kept.
                    _temporaryEmployeeRepository.Merge(temporaryEmployee, temporaryEmployeeUpdated, serviceHeader);

                    // As in add, a count of zero still returns true.
                    return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                }
                // An unknown Id returns false and skips the save entirely.
                return false;
            }
        }
    }
}
