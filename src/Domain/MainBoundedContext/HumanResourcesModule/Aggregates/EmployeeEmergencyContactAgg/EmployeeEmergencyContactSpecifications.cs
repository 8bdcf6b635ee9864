/*
 * Filters emergency contacts by employee. When the text is not blank, it also applies a trimmed,
 * lower-cased search across name, relationship, mobile line and remarks, combined with the
 * employee condition.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeEmergencyContactAgg
{
    public static class EmployeeEmergencyContactSpecifications
    {
        public static Specification<EmployeeEmergencyContact> EmployeeEmergencyContactWithEmployeeId(Guid employeeId)
        {
            return new DirectSpecification<EmployeeEmergencyContact>(x => x.EmployeeId == employeeId);
        }

        public static Specification<EmployeeEmergencyContact> EmployeeEmergencyContactWithEmployeeIdAndFullText(Guid employeeId, string text)
        {
            var spec = EmployeeEmergencyContactWithEmployeeId(employeeId);

            if (string.IsNullOrWhiteSpace(text))
                return spec;

            text = text.Trim().ToLower();

            // The mobile line is searched as stored without lowering, while the other three fields
            // are lowered first.
            return spec & new DirectSpecification<EmployeeEmergencyContact>(x => x.Name.ToLower().Contains(text) || x.Relationship.ToLower().Contains(text)
                || x.MobileLine.Contains(text) || x.Remarks.ToLower().Contains(text));
        }
    }
}
