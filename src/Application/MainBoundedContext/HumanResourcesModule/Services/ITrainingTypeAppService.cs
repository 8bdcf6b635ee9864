/*
 * Declares a fully synchronous contract for training types over TrainingTypeDTO. Each member
 * returns its result directly rather than as a Task, and each takes a ServiceHeader.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public interface ITrainingTypeAppService
    {
        TrainingTypeDTO AddNewTrainingType(TrainingTypeDTO trainingTypeDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        bool UpdateTrainingType(TrainingTypeDTO trainingTypeDTO, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        List<TrainingTypeDTO> FindTrainingTypes(Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        /// <summary>
        /// The paged search names its text argument filterText; pageIndex and pageSize pick the
        /// page returned in PageCollectionInfo.
        /// </summary>
        PageCollectionInfo<TrainingTypeDTO> FindTrainingTypes(string filterText, int pageIndex, int pageSize, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);

        TrainingTypeDTO FindTrainingType(Guid trainingTypeId, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader);
    }
}
