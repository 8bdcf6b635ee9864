/*
 * Records one sending of data to a credit reference bureau. It holds its parent submission and
 * data reference, the payload as a string, flags and codes from the third party's reply, and
 * callback counts. Seventeen lists, one per wrapper type, sit beside the string payload.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class CreditReferenceBureauDataSubmissionHistoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Holds the data reference byte next to the parent submission's id, so code can branch on
        /// the data kind from this row alone.
        /// </summary>
        public byte CreditReferenceBureauDataSubmissionDataReference { get; set; }

        public Guid CreditReferenceBureauDataSubmissionId { get; set; }

        public string Data { get; set; }

        /// <summary>
        /// These booleans are independent and no rule in this type ties them together, so each one
        /// must be set on its own.
        /// </summary>
        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyResponse { get; set; }

        public bool IsThirdPartySuccessful { get; set; }

        public bool ThirdPartyHasError { get; set; }

        public bool CBSHasQueried { get; set; }

        public string ThirdPartyAPICode { get; set; }

        public string ThirdPartyAPICodeDescription { get; set; }

        public string ThirdPartyTransactionId { get; set; }

        public string SystemTraceAuditNumber { get; set; }

        public string CallbackResponse { get; set; }

        public string CallbackStatus { get; set; }

        /// <summary>
        /// The three callback counts are stored separately and none is derived here. For example, a
        /// count of 10 splits into 7 passed and 3 rejected only if whoever writes the row sets all
        /// three.
        /// </summary>
        public int CallbackRecordCount { get; set; }

        public int CallbackRecordsPassed { get; set; }

        public int CallbackRecordsRejected { get; set; }
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Each list is null until assigned, and its wrapper type declares no members, so its
        /// elements hold no data of their own.
        /// </summary>
        public List<CRBIndividualConsumerEmployerAccountWrapper> IndividualConsumerEmployerAccountInformation { get; set; }

        public List<CRBNonIndividualConsumerAccountWrapper> NonIndividualConsumerAccountInformation { get; set; }

        public List<CRBGuarantorInformationWrapper> GuarantorInformation { get; set; }

        public List<CRBBouncedChequeWrapper> BouncedChequeInformation { get; set; }

        public List<CRBCreditApplicationWrapper> CreditApplicationInformation { get; set; }

        public List<CRBStakeholderInformationWrapper> StakeholderInformation { get; set; }

        public List<CRBFraudulentActivityWrapper> FraudulentActivityInformation { get; set; }

        public List<CRBCollateralRegisterWrapper> CollateralRegisterInformation { get; set; }

        public List<CRBGroupGuaranteeWrapper> GroupGuaranteeInformation { get; set; }

        public List<CRBDailyPaymentInformationWrapper> DailyPaymentInformation { get; set; }

        public List<CRBMobileFacilityWrapper> MobileFacilityInformation { get; set; }

        public List<CRBHistoricalCreditInformationWrapper> HistoricalCreditInformation { get; set; }

        public List<CRBContactUploadWrapper> ContactUploadInformation { get; set; }

        public List<CRBDelinkIdWrapper> DelinkIdInformation { get; set; }

        public List<CRBLinkDelinkWrapper> LinkDelinkInformation { get; set; }

        public List<CRBAccountsMergerWrapper> AccountsMergerInformation { get; set; }

        public List<CRBDeletionWrapper> DeletionInformation { get; set; }
    }
}
