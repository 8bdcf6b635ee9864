/*
 * Creates a TrainingFacilitator from a description and an address, calls GenerateNewIdentity, and
 * returns it unlocked.
 */
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.TrainingFacilitatorAgg
{
    public static class TrainingFacilitatorFactory
    {
        public static TrainingFacilitator CreateTrainingFacilitator(string description, Address address)
        {
            var trainingFacilitator = new TrainingFacilitator
            {
                Description = description,
                Address = address,
            };

            // Called after both values are set. Neither value is checked for null.
            trainingFacilitator.GenerateNewIdentity();

            return trainingFacilitator;
        }
    }
}
