/*
 * Persistent refund type with a database-generated Code, a description, a transaction ownership
 * value and a RecoverSundryArrearages flag. Its lock flag can change only through Lock and UnLock.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeAgg
{
    public class RefundType : Entity
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Code { get; set; }

        public string Description { get; set; }

        public int TransactionOwnership { get; set; }

        public bool RecoverSundryArrearages { get; set; }

        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
