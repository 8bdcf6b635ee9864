/*
 * Creates a TemporaryEmployee from its registration values, copying each into the matching
 * property, and calls GenerateNewIdentity before returning it. The four image ids are not
 * parameters here, so they start null. The record also starts unlocked.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.TemporaryEmployeeAgg
{
    public static class TemporaryEmployeeFactory
    {
        public static TemporaryEmployee CreateTemporaryEmployee(Guid branchId, Guid designationId, Guid? departmentId, Individual individual, Address address, string personalIdentificationNumber, string nationalSocialSecurityFundNumber, string nationalHospitalInsuranceFundNumber, int bloodGroup, int employmentStatus, DateTime hireDate, DateTime? releaseDate, string remarks)
        {
            // No value is validated here, so HireDate and ReleaseDate are stored in whatever order
            // they arrive, and DepartmentId may be null.
            var temporaryEmployee = new TemporaryEmployee
            {
                BranchId = branchId,
                DesignationId = designationId,
                DepartmentId = departmentId,
                Individual = individual,
                Address = address,
                PersonalIdentificationNumber = personalIdentificationNumber,
                NationalSocialSecurityFundNumber = nationalSocialSecurityFundNumber,
                NationalHospitalInsuranceFundNumber = nationalHospitalInsuranceFundNumber,
                BloodGroup = bloodGroup,
                EmploymentStatus = employmentStatus,
                HireDate = hireDate,
                ReleaseDate = releaseDate,
                Remarks = remarks,
            };

            // Runs after every property in the initializer is set.
            temporaryEmployee.GenerateNewIdentity();

            return temporaryEmployee;
        }
    }
}
