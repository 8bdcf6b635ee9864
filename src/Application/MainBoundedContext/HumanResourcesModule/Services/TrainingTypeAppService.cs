/*
 * Application service for TrainingType records that reads them as DTOs (one by id, all, or a
 * filtered page) and adds or updates them. Every method runs its repository calls inside a scope
 * from the context scope factory: a read-only scope for queries, and a writable scope for writes,
 * which are saved through that scope. Add and update first project the DTO to a binding model and
 * validate it, throwing before any scope opens. Both writes build a new entity from the DTO's
 * Description and IsLocked; update then merges it onto the stored record.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.TrainingTypeAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork.Specification;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    /// <summary>
    /// Implementación del Servicio de Aplicación requerido para los casos de uso del modelo TrainingType.
    /// </summary>
    public class TrainingTypeAppService : ITrainingTypeAppService
    {
        /// <summary>
        /// Opens the per-call scopes; set once in the constructor and required to be non-null.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// Repository used for all reads and writes; its calls are made only inside a scope from
        /// the factory.
        /// </summary>
        private readonly IRepository<TrainingType> _trainingTypeRepository;

        /// <summary>
        /// Rejects either null dependency with ArgumentNullException naming the parameter, so later
        /// methods can use both fields without null checks.
        /// </summary>
        public TrainingTypeAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<TrainingType> trainingTypeRepository)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (trainingTypeRepository == null)
            {
                throw new ArgumentNullException("trainingTypeRepository");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _trainingTypeRepository = trainingTypeRepository;
        }

        /// <summary>
        /// Reads one TrainingType from storage.
        /// </summary>
        /// <returns>TrainingType read or Null if that trainingTypeId doesn't exists.</returns>
        public TrainingTypeDTO FindTrainingType(Guid trainingTypeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _trainingTypeRepository.Get<TrainingTypeDTO>(trainingTypeId, serviceHeader);
            }
        }

        /// <summary>
        /// Reads all TrainingType from storage.
        /// </summary>
        /// <returns>All TrainingTypes.</returns>
        public List<TrainingTypeDTO> FindTrainingTypes(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _trainingTypeRepository.GetAll<TrainingTypeDTO>(serviceHeader);
            }
        }

        /// <summary>
        /// Reads a paged TrainingType collection from storage.
        /// </summary>
        /// <returns>TrainingType reads.</returns>
        public PageCollectionInfo<TrainingTypeDTO> FindTrainingTypes(string filterText, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The filter text becomes a full-text specification that the repository applies
                // before paging.
                ISpecification<TrainingType> filterCondition = TrainingTypeSpecifications.FullText(filterText);

                // Rows are sorted only by SequentialId, so pages follow that order.
                var sortList = new List<string> { "SequentialId" };

                return _trainingTypeRepository.AllMatchingPaged<TrainingTypeDTO>(filterCondition, pageIndex, pageSize, sortList, true, serviceHeader );
            }
        }

        /// <summary>
        /// Adds a new TrainingType to storage.
        /// </summary>
        /// <param name="trainingTypeDTO">A DTO representing a new TrainingType.</param>
        /// <returns>A null TrainingTypeDTO if trainingTypeDTO don't passed business rules.</returns>
        public TrainingTypeDTO AddNewTrainingType(TrainingTypeDTO trainingTypeDTO, ServiceHeader serviceHeader)
        {
            // Validation runs before a scope opens, so invalid input never touches storage.
            var bindingModel = trainingTypeDTO.ProjectedAs<TrainingTypeBindingModel>();
            bindingModel.ValidateAll();
            if (bindingModel.HasErrors)
            {
                // A failed rule throws instead of returning null; all error messages are joined
                // with newlines into one message.
                throw new InvalidOperationException(String.Join(Environment.NewLine, bindingModel.ErrorMessages));
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                // Only Description and the lock state are taken from the DTO; other DTO fields,
                // including Id, are not used here.
                var trainingTypeAdded = TrainingTypeFactory.CreateTrainingType(trainingTypeDTO.Description);
                if (trainingTypeDTO.IsLocked) { trainingTypeAdded.Lock(); }
                else { trainingTypeAdded.UnLock(); }

                _trainingTypeRepository.Add(trainingTypeAdded, serviceHeader);

                // Only a negative SaveChanges result gives null. A result of 0 or 1 still returns
                // the new entity projected to a DTO.
                return scope.SaveChanges(serviceHeader) >= 0 ? trainingTypeAdded.ProjectedAs<TrainingTypeDTO>() : null;
            }
        }

        public bool UpdateTrainingType(TrainingTypeDTO trainingTypeDTO, ServiceHeader serviceHeader)
        {
            var bindingModel = trainingTypeDTO.ProjectedAs<TrainingTypeBindingModel>();
            bindingModel.ValidateAll();
            if (bindingModel.HasErrors)
            {
                throw new InvalidOperationException(String.Join(Environment.NewLine, bindingModel.ErrorMessages));
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The stored record is looked up by the DTO's Id inside the writable scope; if
                // none is found, the method returns false without saving.
                var trainingTypeDatabase = _trainingTypeRepository.Get(trainingTypeDTO.Id, serviceHeader);
                if (trainingTypeDatabase != null)
                {
                    // The source entity is built the same way as in AddNewTrainingType, then
                    // passed to Merge with the stored record.
                    var trainingTypeSrc = TrainingTypeFactory.CreateTrainingType(trainingTypeDTO.Description);
                    if (trainingTypeDTO.IsLocked) { trainingTypeSrc.Lock(); }
                    else { trainingTypeSrc.UnLock(); }

                    _trainingTypeRepository.Merge(trainingTypeDatabase, trainingTypeSrc, serviceHeader);

                    // Any non-negative save count, including 0, counts as success.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
                return false;

            }
        }

    }
}
