/*
 * Holds a morgue technician's salutation code and names, plus a lock flag. The setter is private,
 * so only Lock and UnLock change it.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueTechnicianAgg
{
    public class MorgueTechnician : Entity
    {
        public int Salutation { get; set; }

        public string FirstName { get; set; }

        public string OtherNames { get; set; }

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
