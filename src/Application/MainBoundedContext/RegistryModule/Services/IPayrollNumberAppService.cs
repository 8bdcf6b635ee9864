namespace Application.MainBoundedContext.RegistryModule.Services
{
    using System.Collections.Generic;
    using DTO;
    using DTO.RegistryModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;

    /// <summary>
    /// Synchronous contract for customers' payroll numbers and the payroll number types they belong
    /// to.
    /// </summary>
    public interface IPayrollNumberAppService
    {
        List<PayrollNumberDTO> FindPayrollNumbers(Guid customerId, ServiceHeader serviceHeader);

        List<PayrollNumberDTO> FindPayrollNumbers(string reference, ServiceHeader serviceHeader);

        /// <summary>
        /// payrollNumberTypeId is nullable, so a reference can be passed without naming a type.
        /// </summary>
        List<PayrollNumberDTO> FindPayrollNumbers(Guid? payrollNumberTypeId, string reference, ServiceHeader serviceHeader);

        PageCollectionInfo<PayrollNumberDTO> FindPayrollNumbers(string text, int payrollNumberFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PayrollNumberTypeDTO AddNewPayrollNumberType(PayrollNumberTypeDTO payrollNumberTypeDTO, ServiceHeader serviceHeader);

        bool UpdatePayrollNumberType(PayrollNumberTypeDTO payrollNumberTypeDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the customer's whole payroll number collection in one call rather than one number
        /// at a time.
        /// </summary>
        bool UpdatePayrollNumbers(Guid customerId, List<PayrollNumberDTO> payrollNumberCollection, ServiceHeader serviceHeader);

        PageCollectionInfo<PayrollNumberTypeDTO> FindPayrollNumberTypes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PayrollNumberTypeDTO FindPayrollNumberType(Guid payrollNumberTypeId, ServiceHeader serviceHeader);

        /// <summary>
        /// This function fetches the default payroll number type and returns it as a DTO. The payroll number type is 
        /// rather fetched from the database each time this function is called.
        /// </summary>
        /// <param name="serviceHeader">The Service Header object containing information about the service such as name, user, session, etc.</param>
        /// <returns>Returns the default payroll number type as a PayrollNumberTypeDTO object.</returns>
        PayrollNumberTypeDTO FindDefaultPayrollNumberType(ServiceHeader serviceHeader);

        /// <summary>
        /// This function fetches the default payroll number type and returns it as a DTO. The payroll number type is first checked in the cache and if it is
        /// not in the cache, the default payroll number type is fetched from the database before returning it as a DTO.
        /// </summary>
        /// <param name="serviceHeader">The Service Header object containing information about the service such as name, user, session, etc.</param>
        /// <returns>Returns the default payroll number type as a PayrollNumberTypeDTO object.</returns>
        PayrollNumberTypeDTO FindCachedDefaultPayrollNumberType(ServiceHeader serviceHeader);

        /// <summary>
        /// This function fetches the product description for each payroll number type in the given list and updates the product description property of 
        /// each PayrollNumberTypeDTO in the list.
        /// </summary>
        /// <param name="payrollNumberTypes">The List PayrollNumberTypeDTO objects whose product description is to be fetched and updated.</param>
        /// <param name="serviceHeader">The Service Header object containing information about the service such as name, user, session, etc.</param>
        void FetchPayrollNumberTypesProductDescription(List<PayrollNumberTypeDTO> payrollNumberTypes, ServiceHeader serviceHeader);
    }
}
