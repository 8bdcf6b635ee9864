/*
 * Three transaction kinds: invoice, attaching a loan guarantor, and relieving that attachment.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TransactionType
    {
        TransactionInvoice = 1,
        AttachLoanGuarantor = 2,
        RelieveLoanGuarantorAttachmentLoanAccount = 3,
    }
}
