/*
 * Holds one incoming mobile-to-bank payment request: the sender, the amount and transaction
 * identifiers, the target short code and bill reference, and a processing status.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class MobileToBankRequestDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string BillRefNumber { get; set; }

        public string BusinessShortCode { get; set; }

        public string KYCInfo { get; set; }

        public string MSISDN { get; set; }

        public Guid MobileToBankTerminalChartOfAccountId { get; set; }

        public string SenderTypeDescription { get; set; }

        public int Status { get; set; }

        public decimal TransAmount { get; set; }

        public string TransID { get; set; }

        /// <summary>
        /// TransTime is not nullable, so when it is unset it reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime TransTime { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
