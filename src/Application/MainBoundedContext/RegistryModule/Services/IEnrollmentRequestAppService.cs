/*
 * Declares the application-service contract for enrollment requests, together with their
 * signatories and next of kin. A request can be added with both child lists in one call or added
 * alone. Signatories and next of kin can then be added, removed, updated as a list or listed
 * through the request's identifier. The contract also covers audit and authorization, syncing
 * mobile-to-bank requests and ad hoc population register query responses, and lookups by date
 * range, text, identity card number or identifier. Every member takes a ServiceHeader.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IEnrollmentRequestAppService
    {
        /// <summary>
        /// This overload carries the signatory and next-of-kin lists together with the request, and
        /// the overload below takes only the request.
        /// </summary>
        EnrollmentRequestDTO AddNewEnrollmentRequest(EnrollmentRequestDTO enrollmentRequestDTO, List<EnrollmentRequestSignatoryDTO> enrollmentRequestSignatoryDTOs,
            List<EnrollmentRequestNextOfKinDTO> enrollmentRequestNextOfKinDTOs, ServiceHeader serviceHeader);

        EnrollmentRequestDTO AddNewEnrollmentRequest(EnrollmentRequestDTO enrollmentRequestDTO, ServiceHeader serviceHeader);

        bool UpdateEnrollmentRequest(EnrollmentRequestDTO enrollmentRequestDTO, ServiceHeader serviceHeader);

        bool UpdateEnrollmentRequestSignatories(Guid enrollmentRequestId, List<EnrollmentRequestSignatoryDTO> enrollmentRequestSignatoryDTOs, ServiceHeader serviceHeader);

        bool UpdateEnrollmentRequestNextOfKins(Guid enrollmentRequestId, List<EnrollmentRequestNextOfKinDTO> enrollmentRequestNextOfKinDTOs, ServiceHeader serviceHeader);

        /// <summary>
        /// Audit and authorization share the int batchAuthOption. Only authorization also takes a
        /// moduleNavigationItemCode and returns a CustomerDTO, while audit returns a bool.
        /// </summary>
        bool AuditEnrollmentRequest(EnrollmentRequestDTO enrollmentRequestDTO, int batchAuthOption, ServiceHeader serviceHeader);

        CustomerDTO AuthorizeEnrollmentRequest(EnrollmentRequestDTO enrollmentRequestDTO, int batchAuthOption, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        EnrollmentRequestDTO FindEnrollmentRequest(Guid enrollmentRequestId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a startDate to endDate window, free text and an int enrollmentRequestFilter,
        /// together with pageIndex and pageSize.
        /// </summary>
        PageCollectionInfo<EnrollmentRequestDTO> FindEnrollmentRequests(DateTime startDate, DateTime endDate, string text, int enrollmentRequestFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        EnrollmentRequestSignatoryDTO AddNewEnrollmentRequestSignatory(EnrollmentRequestSignatoryDTO enrollmentRequestSignatoryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Removal takes the DTOs themselves rather than a request identifier, and the next-of-kin
        /// counterpart below follows the same shape.
        /// </summary>
        bool RemoveEnrollmentRequestSignatories(List<EnrollmentRequestSignatoryDTO> enrollmentRequestSignatoryDTOs, ServiceHeader serviceHeader);

        List<EnrollmentRequestSignatoryDTO> FindEnrollmentRequestSignatories(Guid enrollmentRequestId, ServiceHeader serviceHeader);

        PageCollectionInfo<EnrollmentRequestSignatoryDTO> FindEnrollmentRequestSignatories(Guid enrollmentRequestId, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        EnrollmentRequestNextOfKinDTO AddNewEnrollmentRequestNextOfKin(EnrollmentRequestNextOfKinDTO enrollmentRequestNextOfKinDTO, ServiceHeader serviceHeader);

        bool RemoveEnrollmentRequestNextOfKins(List<EnrollmentRequestNextOfKinDTO> enrollmentRequestNextOfKinDTOs, ServiceHeader serviceHeader);

        List<EnrollmentRequestNextOfKinDTO> FindEnrollmentRequestNextOfKins(Guid enrollmentRequestId, ServiceHeader serviceHeader);

        PageCollectionInfo<EnrollmentRequestNextOfKinDTO> FindEnrollmentRequestNextOfKins(Guid enrollmentRequestId, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        bool SyncMobileToBankRequest(MobileToBankRequestDTO mobileToBankRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Links the query response to an existing request through enrollmentRequestId, whereas
        /// AddNewAdhocPopulationRegisterQuery takes only the query DTO.
        /// </summary>
        bool SyncAdhocPopulationRegisterQueryResponse(Guid enrollmentRequestId, AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader);

        AdhocPopulationRegisterQueryDTO AddNewAdhocPopulationRegisterQuery(AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Names the mobile-to-bank request by its string transId and pairs it with a customerId
        /// and an int alternateChannelType.
        /// </summary>
        bool PostEnrollmentRequestMobileToBankRequest(string transId, Guid customerId, int alternateChannelType, ServiceHeader serviceHeader);

        /// <summary>
        /// The matchExtact flag is passed alongside identityCardNumber. Results come back as a
        /// plain List rather than a page.
        /// </summary>
        List<EnrollmentRequestDTO> FindEnrollmentRequestsByIdentityCardNumber(string identityCardNumber, bool matchExtact, ServiceHeader serviceHeader);

    }
}
