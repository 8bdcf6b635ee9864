/*
 * Declares the service contract for risk classification modes and the schedules tied to each mode.
 * Every member takes a ServiceHeader alongside its ids or DTOs. Writes come in paired overloads:
 * one takes only the mode DTO, the other also takes a list of schedule DTOs. Schedules can also be
 * replaced as a list or updated one at a time under a mode id. Reads return a whole list, a single
 * DTO, or a PageCollectionInfo page chosen by pageIndex and pageSize and optionally narrowed by
 * text.
 */
namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    using System;
    using System.Collections.Generic;
    using Infrastructure.Crosscutting.Framework.Utils;
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.BackOfficeModule;

    public interface IRiskClassificationModeAppService
    {
        RiskClassificationModeDTO AddNewRiskClassificationMode(RiskClassificationModeDTO riskClassificationModeDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// This overload receives the schedule list together with the mode, so both arrive in one
        /// call.
        /// </summary>
        RiskClassificationModeDTO AddNewRiskClassificationMode(RiskClassificationModeDTO riskClassificationModeDTO, List<RiskClassificationScheduleDTO> riskClassificationScheduleDTOs, ServiceHeader serviceHeader);
        bool UpdateRiskClassificationMode(RiskClassificationModeDTO riskClassificationModeDTO, ServiceHeader serviceHeader);
        bool UpdateRiskClassificationMode(RiskClassificationModeDTO riskClassificationModeDTO, List<RiskClassificationScheduleDTO> riskClassificationScheduleDTOs, ServiceHeader serviceHeader);
        /// <summary>
        /// Removal needs both the schedule id and its mode id, and like the update methods it
        /// returns a bool rather than a DTO.
        /// </summary>
        bool RemoveRiskClassificationSchedule(Guid riskClassificationScheduleId, Guid riskClassificationModeId, ServiceHeader serviceHeader);
        List<RiskClassificationModeDTO> FindRiskClassificationModes(ServiceHeader serviceHeader);
        PageCollectionInfo<RiskClassificationModeDTO> FindRiskClassificationModes(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<RiskClassificationModeDTO> FindRiskClassificationModes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        RiskClassificationModeDTO FindRiskClassificationMode(Guid riskClassificationModeId, ServiceHeader serviceHeader);
        /// <summary>
        /// FindCurrent and FindCachedCurrent have the same signature and take no id, so a caller
        /// picks between them only by which one it names.
        /// </summary>
        RiskClassificationModeDTO FindCurrentRiskClassificationMode(ServiceHeader serviceHeader);
        RiskClassificationModeDTO FindCachedCurrentRiskClassificationMode(ServiceHeader serviceHeader);
        List<RiskClassificationScheduleDTO> FindRiskClassificationSchedules(Guid riskClassificationModeId, ServiceHeader serviceHeader);
        List<RiskClassificationScheduleDTO> FindCachedRiskClassificationSchedules(Guid riskClassificationModeId, ServiceHeader serviceHeader);
        /// <summary>
        /// One bool answers for the whole list under a single mode id, while the next method takes
        /// one schedule at a time.
        /// </summary>
        bool UpdateRiskClassificationSchedules(Guid riskClassificationModeId, List<RiskClassificationScheduleDTO> riskClassificationSchedules, ServiceHeader serviceHeader);
        bool UpdateRiskClassificationSchedule(Guid riskClassificationModeId, RiskClassificationScheduleDTO riskClassificationSchedule, ServiceHeader serviceHeader);
    }
}
