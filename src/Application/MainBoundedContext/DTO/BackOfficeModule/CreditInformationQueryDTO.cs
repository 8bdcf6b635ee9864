/*
 * Captures one credit information query and its summarized result. It holds what was queried and
 * why, the loan amount, status and third-party response fields, and NPA, performing and
 * NPA-history account counts for each sector. It also holds bounced cheque, credit application and
 * enquiry counts, and nested identity verification and scrub results as child objects.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class CreditInformationQueryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// ReportType, ReportReason, IdentityType and Status are byte codes, so each holds 0 to 255
        /// and needs a cast to or from any enum.
        /// </summary>
        public byte ReportType { get; set; }

        public byte ReportReason { get; set; }

        public byte IdentityType { get; set; }

        public string IdentityNumber { get; set; }

        public decimal LoanAmount { get; set; }

        public byte Status { get; set; }

        public string TransactionId { get; set; }

        public bool HasError { get; set; }

        public string APICode { get; set; }

        public string APICodeDescription { get; set; }

        public string ThirdPartyResponse { get; set; }

        public string ThirdPartyWalletResponse { get; set; }

        public string DelinquencyCode { get; set; }

        public bool IsGuarantor { get; set; }

        public bool HasFraud { get; set; }

        /// <summary>
        /// There are fifteen sector counters, three each for Bank, MFB, MFI, SACCO and OTHER, so
        /// adding a sector means adding all three.
        /// </summary>
        public int SectorBankAccountNPA { get; set; }

        public int SectorBankAccountPerforming { get; set; }

        public int SectorBankAccountNPAHistory { get; set; }

        public int SectorMFBAccountNPA { get; set; }

        public int SectorMFBAccountPerforming { get; set; }

        public int SectorMFBAccountNPAHistory { get; set; }

        public int SectorMFIAccountNPA { get; set; }

        public int SectorMFIAccountPerforming { get; set; }

        public int SectorMFIAccountNPAHistory { get; set; }

        public int SectorSACCOAccountNPA { get; set; }

        public int SectorSACCOAccountPerforming { get; set; }

        public int SectorSACCOAccountNPAHistory { get; set; }

        public int SectorOTHERAccountNPA { get; set; }

        public int SectorOTHERAccountPerforming { get; set; }

        public int SectorOTHERAccountNPAHistory { get; set; }

        /// <summary>
        /// Bounced cheques, credit applications and enquiries each get three separate ints, one for
        /// each of the 3, 6 and 12 month windows.
        /// </summary>
        public int BouncedChequesLast3Months { get; set; }

        public int BouncedChequesLast6Months { get; set; }

        public int BouncedChequesLast12Months { get; set; }

        public int CreditApplicationsLast3Months { get; set; }

        public int CreditApplicationsLast6Months { get; set; }

        public int CreditApplicationsLast12Months { get; set; }

        public int EnquiriesLast3Months { get; set; }

        public int EnquiriesLast6Months { get; set; }

        public int EnquiriesLast12Months { get; set; }

        /// <summary>
        /// These are reference-typed children that stay null until assigned, so check them before
        /// reading their fields.
        /// </summary>
        public IdentityVerificationQueryDTO IdentityVerificationQueryDTO { get; set; }

        public IdentityScrubQueryDTO IdentityScrubQueryDTO { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
