/*
 * Holds a remark text and a lock flag; the flag's setter is private, so only Lock and UnLock can
 * change it.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.DataAttachmentRemarkAgg
{
    public class DataAttachmentRemark : Entity
    {
        public string Description { get; set; }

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
