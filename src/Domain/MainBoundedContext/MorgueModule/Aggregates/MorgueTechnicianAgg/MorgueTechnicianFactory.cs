/*
 * Builds a MorgueTechnician from a salutation code, first name and other names, then gives it a
 * new identity. The technician starts unlocked.
 */
namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueTechnicianAgg
{
    public static class MorgueTechnicianFactory
    {
        public static MorgueTechnician CreateMorgueTechnician(int salutation, string firstName, string otherNames)
        {
            var morgueTechnician = new MorgueTechnician { Salutation = salutation, FirstName = firstName, OtherNames = otherNames };

            morgueTechnician.GenerateNewIdentity();

            return morgueTechnician;
        }
    }
}
