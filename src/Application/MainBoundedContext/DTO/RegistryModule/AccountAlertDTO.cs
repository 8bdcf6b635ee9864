/*
 * Carries one alert setting of a customer. It holds the type as an integer code, a decimal
 * threshold and a priority. Flags choose text and e-mail delivery and mask the transaction value
 * and account balance.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class AccountAlertDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public int Type { get; set; }

        public decimal Threshold { get; set; }

        public int Priority { get; set; }

        public bool MaskTransactionValue { get; set; }

        public bool ReceiveTextAlert { get; set; }

        public bool ReceiveEmailAlert { get; set; }

        public bool MaskAccountBalance { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
