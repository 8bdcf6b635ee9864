/*
 * Declares the contract for training facilitators over TrainingFacilitatorDTO, mixing asynchronous
 * and synchronous members that each take a ServiceHeader. The synchronous members return values
 * directly, so callers on an async path should use the Task-returning counterparts where one
 * exists.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public interface ITrainingFacilitatorAppService
    {
        Task<TrainingFacilitatorDTO> AddNewTrainingFacilitatorAsync(TrainingFacilitatorDTO trainingFacilitatorDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<bool> UpdateTrainingFacilitatorAsync(TrainingFacilitatorDTO trainingFacilitatorDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<List<TrainingFacilitatorDTO>> FindTrainingFacilitatorsAsync(Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
        /// <summary>
        /// Synchronous twin of the paging overload below, with the same parameters; neither version
        /// takes search text.
        /// </summary>
        PageCollectionInfo<TrainingFacilitatorDTO> FindTrainingFacilitators(int pageIndex, int pageSize, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<PageCollectionInfo<TrainingFacilitatorDTO>> FindTrainingFacilitatorsAsync(int pageIndex, int pageSize, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        Task<PageCollectionInfo<TrainingFacilitatorDTO>> FindTrainingFacilitatorsAsync(string text, int pageIndex, int pageSize, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        /// <summary>
        /// The single fetch by Guid exists only in synchronous form; no Task-returning version is
        /// declared in this interface.
        /// </summary>
        TrainingFacilitatorDTO FindTrainingFacilitator(Guid trainingFacilitatorId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
    }
}
