using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.RegistryModule;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    /// <summary>
    /// What a notification job posts for one account alert: the text and e-mail alerts (with their copies), the
    /// charges to journal, and the validation messages that hold the alerts back.
    /// </summary>
    public class AccountAlertCollectionInfo
    {
        public AccountAlertDTO AccountAlert { get; set; }

        public TextAlertDTO TextAlert { get; set; }

        public List<string> TextAlertCC { get; set; }

        public EmailAlertDTO EmailAlert { get; set; }

        public List<string> EmailAlertCC { get; set; }

        public List<KeyValuePair<AccountAlertChargeInfo, List<TariffWrapper>>> Charges { get; set; }

        public List<string> ValidationMessages { get; set; }

        public List<string> SmsValidationMessages { get; set; }

        public List<string> EmailValidationMessages { get; set; }

        public bool HasErrors
        {
            get { return ValidationMessages != null && ValidationMessages.Any(); }
        }

        public bool HasSmsErrors
        {
            get { return SmsValidationMessages != null && SmsValidationMessages.Any(); }
        }

        public bool HasEmailErrors
        {
            get { return EmailValidationMessages != null && EmailValidationMessages.Any(); }
        }
    }
}
