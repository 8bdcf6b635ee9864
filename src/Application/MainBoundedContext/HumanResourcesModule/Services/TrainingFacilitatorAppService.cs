/*
 * Manages training facilitator records: create, update, lookup and paged search. Add and update
 * validate a binding model projected from the DTO, build an Address, including its internet field,
 * and a new entity through the factory, set its lock state, then add or merge it and save inside a
 * writable scope. Reads open a read-only scope and let the repository's generic overloads project
 * straight to DTOs. Paged reads sort by SequentialId. Paging comes in sync and async forms, and
 * text search falls back to the default specification when the text is blank.
 */
namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.TrainingFacilitatorAgg;
    using Valrezo.EntityFramework.Interfaces;
    using Seedwork;
    using Domain.Seedwork;
    using DTO;
    using DTO.HumanResourcesModule;
    using DTO.Extensions;
    using Domain.MainBoundedContext.ValueObjects;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System.Linq;

    public class TrainingFacilitatorAppService : ITrainingFacilitatorAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<TrainingFacilitator> _trainingFacilitatorRepository;

        public TrainingFacilitatorAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<TrainingFacilitator> trainingFacilitatorRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (trainingFacilitatorRepository == null)
                throw new ArgumentNullException("trainingFacilitatorRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _trainingFacilitatorRepository = trainingFacilitatorRepository;
        }

        public async Task<TrainingFacilitatorDTO> AddNewTrainingFacilitatorAsync(TrainingFacilitatorDTO trainingFacilitatorDTO, ServiceHeader serviceHeader)
        {
            // Validation rules come from the binding model projected from the DTO, not from the
            // DTO itself. Nothing is checked for null before this projection.
            var trainingFacilitatorBindingModel = trainingFacilitatorDTO.ProjectedAs<TrainingFacilitatorBindingModel>();
            trainingFacilitatorBindingModel.ValidateAll();

            if (trainingFacilitatorBindingModel.HasErrors)
                throw new InvalidOperationException(String.Join(Environment.NewLine, trainingFacilitatorBindingModel.ErrorMessages));

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Address takes nine values here, the last being the internet address; all are
                // copied from the DTO in constructor order.
                var address = new Address(trainingFacilitatorDTO.AddressAddressLine1, trainingFacilitatorDTO.AddressAddressLine2, trainingFacilitatorDTO.AddressStreet, trainingFacilitatorDTO.AddressPostalCode, trainingFacilitatorDTO.AddressCity, trainingFacilitatorDTO.AddressEmail, trainingFacilitatorDTO.AddressLandLine, trainingFacilitatorDTO.AddressMobileLine, trainingFacilitatorDTO.AddressInternet);
                var trainingFacilitator = TrainingFacilitatorFactory.CreateTrainingFacilitator(trainingFacilitatorDTO.Description,address);

                if (trainingFacilitatorDTO.IsLocked)
                    trainingFacilitator.Lock();
                else trainingFacilitator.UnLock();

                _trainingFacilitatorRepository.Add(trainingFacilitator, serviceHeader);
                // The save count must be strictly positive; zero rows written returns null.
                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0 ? trainingFacilitator.ProjectedAs<TrainingFacilitatorDTO>() : null;
            }
        }

        public async Task<bool> UpdateTrainingFacilitatorAsync(TrainingFacilitatorDTO trainingFacilitatorDTO, ServiceHeader serviceHeader)
        {
            var trainingFacilitatorBindingModel = trainingFacilitatorDTO.ProjectedAs<TrainingFacilitatorBindingModel>();
            trainingFacilitatorBindingModel.ValidateAll();

            if (trainingFacilitatorBindingModel.HasErrors)
                throw new InvalidOperationException(String.Join(Environment.NewLine, trainingFacilitatorBindingModel.ErrorMessages));

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The lookup is synchronous, unlike the async Get used for saving below.
                var trainingFacilitator = _trainingFacilitatorRepository.Get(trainingFacilitatorDTO.Id, serviceHeader);

                // When no facilitator matches, nothing is merged but the save below still runs.
                // Its count decides the result.
                if (trainingFacilitator != null)
                {
                    var address = new Address(trainingFacilitatorDTO.AddressAddressLine1, trainingFacilitatorDTO.AddressAddressLine2, trainingFacilitatorDTO.AddressStreet, trainingFacilitatorDTO.AddressPostalCode, trainingFacilitatorDTO.AddressCity, trainingFacilitatorDTO.AddressEmail, trainingFacilitatorDTO.AddressLandLine, trainingFacilitatorDTO.AddressMobileLine, trainingFacilitatorDTO.AddressInternet);

                    var trainingFacilitatorUpdated = TrainingFacilitatorFactory.CreateTrainingFacilitator(trainingFacilitatorDTO.Description, address);

                    if (trainingFacilitatorDTO.IsLocked)
                        trainingFacilitatorUpdated.Lock();
                    else trainingFacilitatorUpdated.UnLock();

                    // The loaded entity comes first and the DTO-built replacement second.
                    _trainingFacilitatorRepository.Merge(trainingFacilitator, trainingFacilitatorUpdated, serviceHeader);
                }

                // True only when the save reports more than zero rows.
                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        public async Task<List<TrainingFacilitatorDTO>> FindTrainingFacilitatorsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The repository projects directly to DTOs, and its result is returned unchanged
                // with no null or empty handling.
                return await _trainingFacilitatorRepository.GetAllAsync<TrainingFacilitatorDTO>(serviceHeader);
            }
        }

        public PageCollectionInfo<TrainingFacilitatorDTO> FindTrainingFacilitators(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = TrainingFacilitatorSpecifications.DefaultSpec();
                var orderBy = new List<string> { "SequentialId" };
                // The synchronous twin of the async paged overload below, with the same default
                // criteria and ordering.
                return _trainingFacilitatorRepository.AllMatchingPaged<TrainingFacilitatorDTO>(criteria, pageIndex, pageSize, orderBy, true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<TrainingFacilitatorDTO>> FindTrainingFacilitatorsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var criteria = TrainingFacilitatorSpecifications.DefaultSpec();
                var orderBy = new List<string> { "SequentialId" };
                return await _trainingFacilitatorRepository.AllMatchingPagedAsync<TrainingFacilitatorDTO>(criteria, pageIndex, pageSize, orderBy, true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<TrainingFacilitatorDTO>> FindTrainingFacilitatorsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Null, empty or whitespace-only text uses the default specification. For example,
                // "  " lists every facilitator the default spec matches, while "abc" applies
                // full-text matching.
                var criteria = string.IsNullOrWhiteSpace(text) ? TrainingFacilitatorSpecifications.DefaultSpec() : TrainingFacilitatorSpecifications.FullText(text);

                var orderBy = new List<string> { "SequentialId" };
                return await _trainingFacilitatorRepository.AllMatchingPagedAsync<TrainingFacilitatorDTO>(criteria, pageIndex, pageSize, orderBy, true, serviceHeader);
            }
        }

        public TrainingFacilitatorDTO FindTrainingFacilitator(Guid trainingFacilitatorId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The id is passed straight to the repository with no Guid.Empty check, unlike the
                // temporary employee lookup.
                return _trainingFacilitatorRepository.Get<TrainingFacilitatorDTO>(trainingFacilitatorId, serviceHeader);
            }
        }
    }
}
