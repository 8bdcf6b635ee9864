/*
 * Records an incoming mobile payment request: its transaction id and time, amount, business short
 * code, bill reference, sender number and KYC text, plus a status byte and remarks. The terminal
 * id is nullable, so a request may be stored without a terminal, and the transaction time may also
 * be absent.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankTerminalAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankRequestAgg
{
    /// <summary>
    /// A mobile-money payment into the society (mobile to bank), as the payment switch reported it.
    /// </summary>
    public class MobileToBankRequest : Entity
    {
        public Guid? MobileToBankTerminalId { get; set; }

        public virtual MobileToBankTerminal MobileToBankTerminal { get; set; }

        public string TransID { get; set; }

        public DateTime? TransTime { get; set; }

        public decimal TransAmount { get; set; }

        public string BusinessShortCode { get; set; }

        public string BillRefNumber { get; set; }

        public string MSISDN { get; set; }

        public string KYCInfo { get; set; }

        public int SenderType { get; set; }

        public byte Status { get; set; }

        public string Remarks { get; set; }
    }
}
