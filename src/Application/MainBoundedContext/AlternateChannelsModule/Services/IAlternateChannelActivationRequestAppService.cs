using System;
using System.Collections.Generic;
using System.ServiceModel;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AlternateChannelsModule.Services
{
    /// <summary>
    /// Service contract for alternate channel activation requests. Only methods marked with
    /// OperationContract are exposed to clients. WCF builds each operation's default action name
    /// from the method name, so renaming a method changes what clients must call, and no two
    /// operations here may share a name. Unlike the Task-returning administration contracts, every
    /// operation here is synchronous, so a client proxy call blocks until the service replies.
    /// Every operation takes a ServiceHeader as its last parameter. The verify, reject, resubmit,
    /// IPN status and third-party notification operations take the whole request DTO, not an id,
    /// and return a bool for success. The mobile to bank sync instead returns a Tuple of a bool and
    /// a Guid. Integer parameters such as customerFilter, alternateChannelType,
    /// activationRequestOrigin and moduleNavigationItemCode are passed as plain ints, so changing
    /// the numbering behind them changes meaning for existing callers.
    /// </summary>
    [ServiceContract]
    public interface IAlternateChannelActivationRequestAppService 
    {
        /// <summary>
        /// Adds the new alternate channel activation request.
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO">The alternate channel activation request dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        AlternateChannelActivationRequestDTO AddNewAlternateChannelActivationRequest(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the alternate channel activation request.
        /// </summary>
        /// <param name="alternateChannelActivationRequestId">The alternate channel activation request identifier.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        AlternateChannelActivationRequestDTO FindAlternateChannelActivationRequest(Guid alternateChannelActivationRequestId, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the alternate channel activation requests.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="text">The text.</param>
        /// <param name="customerFilter">The customer filter.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        PageCollectionInfo<AlternateChannelActivationRequestDTO> FindAlternateChannelActivationRequests(DateTime startDate, DateTime endDate, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the alternate channel activation request histories.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="text">The text.</param>
        /// <param name="customerFilter">The customer filter.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        PageCollectionInfo<AlternateChannelActivationRequestHistoryDTO> FindAlternateChannelActivationRequestHistories(DateTime startDate, DateTime endDate, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the alternate channel activation requests whose third parties still need to be
        /// notified. It takes a page size, a days cap and an alternate channel type, and returns a
        /// page collection. Unlike the date-range finders above, it has no page index, start date,
        /// end date or text filter, so a caller cannot ask for a later page by index. The days cap
        /// plays the same role here as in the instant payment notification finder below. That
        /// finder takes a request origin in place of a channel type.
        /// </summary>
        [OperationContract]
        PageCollectionInfo<AlternateChannelActivationRequestDTO> FindThirdPartyNotifiableAlternateChannelActivationRequests(int pageSize, int daysCap, int alternateChannelType, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the instant payment notification alternate channel activation requests.
        /// </summary>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="daysCap">The days cap.</param>
        /// <param name="activationRequestOrigin">The type of origin for the request</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
       [OperationContract]
        PageCollectionInfo<AlternateChannelActivationRequestDTO> FindInstantPaymentNotificationAlternateChannelActivationRequests(int pageSize, int daysCap, int activationRequestOrigin, ServiceHeader serviceHeader);

        /// <summary>
        /// Finds the payment notification alternate channel activation requests by TransID.
        /// </summary>
        /// <param name="transID">Consumer to Business transaction id contained in the payload</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        List<AlternateChannelActivationRequestDTO> FindAlternateChannelActivationRequestsByConsumerToBusinessPayloadTransID(string transID, ServiceHeader serviceHeader);

        /// <summary>
        /// Updates the alternate channel activation request third party notification.
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO">The alternate channel activation request dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        bool UpdateAlternateChannelActivationRequestThirdPartyNotification(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Updates the alternate channel activation request IPN status.
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO">The alternate channel activation request dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        bool UpdateAlternateChannelActivationRequestIPNStatus(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Syncs the alternate channel activation request payload.
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO">The alternate channel activation request dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        bool SyncAlternateChannelActivationRequestPayload(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Syncs the adhoc population register query response.
        /// </summary>
        /// <param name="alternateChannelActivationRequestId">The alternate channel activation request identifier.</param>
        /// <param name="adhocPopulationRegisterQueryDTO">The adhoc population register query dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        bool SyncAdhocPopulationRegisterQueryResponse(Guid alternateChannelActivationRequestId, AdhocPopulationRegisterQueryDTO adhocPopulationRegisterQueryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Syncs the mobile to bank request.
        /// </summary>
        /// <param name="mobileToBankRequestDTO">The mobile to bank request dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        Tuple<bool, Guid> SyncMobileToBankRequest(MobileToBankRequestDTO mobileToBankRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Syncs the mandatory customer enrollment specifications.
        /// </summary>
        /// <param name="customerDTO">The customer dto.</param>
        /// <param name="mandatoryProducts">The mandatory products.</param>
        /// <param name="mandatoryDebitTypes">The mandatory debit types.</param>
        /// <param name="mandatoryAlternateChannels">The mandatory alternate channels.</param>
        /// <param name="enrollmentRequestSignatories">The enrollment request signatories.</param>
        /// <param name="moduleNavigationItemCode">The module navigation item code.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>
        /// <c>true</c> if success; <c>false</c> otherwise
        /// </returns>
        [OperationContract]
        bool SyncMandatoryCustomerEnrollmentSpecifications(CustomerDTO customerDTO, ProductCollectionInfo mandatoryProducts,
            List<DebitTypeDTO> mandatoryDebitTypes, List<MembershipClassAlternateChannelDTO> mandatoryAlternateChannels, List<EnrollmentRequestSignatoryDTO> enrollmentRequestSignatories, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        /// <summary>
        /// Parses the alternate channel activation request import.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        BatchImportParseInfo ParseAlternateChannelActivationRequestImport(string fileName, ServiceHeader serviceHeader);

        /// <summary>
        /// Verifies the alternate channel activation request manually.
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO">The alternate channel activation request dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        bool VerifyAlternateChannelActivationRequestManually(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Rejects the alternate channel activation request.
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO">The alternate channel activation request dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        bool RejectAlternateChannelActivationRequest(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Resets the alternate channel activation request IPN status.
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO">The alternate channel activation request dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        bool ResetAlternateChannelActivationRequestIPNStatus(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Resubmits the alternate channel activation request.
        /// </summary>
        /// <param name="alternateChannelActivationRequestDTO">The alternate channel activation request dto.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns></returns>
        [OperationContract]
        bool ResubmitAlternateChannelActivationRequest(AlternateChannelActivationRequestDTO alternateChannelActivationRequestDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Posts the alternate channel activation mobile to bank request registration.
        /// </summary>
        /// <param name="mobileToBankRequestId">The mobile to bank request identifier.</param>
        /// <param name="moduleNavigationItemCode">The module navigation item code.</param>
        /// <param name="serviceHeader">The service header.</param>
        /// <returns>True if successfull</returns>
        [OperationContract]
        bool PostAlternateChannelActivationMobileToBankRequest(Guid mobileToBankRequestId, int moduleNavigationItemCode, ServiceHeader serviceHeader);
    }
}
