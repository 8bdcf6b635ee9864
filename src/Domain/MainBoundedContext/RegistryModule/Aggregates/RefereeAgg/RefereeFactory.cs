/*
 * Creates a Referee from a customer id, a witness id and remarks without checks. It calls
 * GenerateNewIdentity and returns the referee.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.RefereeAgg
{
    public static class RefereeFactory
    {
        public static Referee CreateReferee(Guid customerId, Guid witnessId, string remarks)
        {
            var referee = new Referee
            {
                CustomerId = customerId,
                WitnessId = witnessId,
                Remarks = remarks
            };

            referee.GenerateNewIdentity();

            return referee;
        }
    }
}
