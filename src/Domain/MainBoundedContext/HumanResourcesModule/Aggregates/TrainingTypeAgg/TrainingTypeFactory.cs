/*
 * Creates a TrainingType with the given description, calls GenerateNewIdentity, and returns it
 * unlocked.
 */
namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.TrainingTypeAgg
{
    public static class TrainingTypeFactory
    {
        public static TrainingType CreateTrainingType(string description)
        {
            var trainingType = new TrainingType { Description = description };

            trainingType.GenerateNewIdentity();

            return trainingType;
        }
    }
}
