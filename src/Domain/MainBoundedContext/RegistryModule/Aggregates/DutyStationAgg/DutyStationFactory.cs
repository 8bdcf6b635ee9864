/*
 * Builds a DutyStation from the caller's values and returns it with a newly generated identity.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.DutyStationAgg
{
    public static class DutyStationFactory
    {
        public static DutyStation CreateDutyStation(Guid? parentId, string code, string description, int type, string remarks)
        {
            var dutyStation = new DutyStation { ParentId = parentId, Code = code, Description = description, Type = type, Remarks = remarks };

            // Runs after the initializer sets every field; a null parentId leaves the station at
            // the top level.
            dutyStation.GenerateNewIdentity();

            return dutyStation;
        }
    }
}
