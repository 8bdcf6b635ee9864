/*
 * Holds two expression strings beside two double results; nothing here evaluates the strings.
 */
namespace Application.MainBoundedContext.DTO
{
    public class MathExpressionWrapper
    {
        public string ExpressionString1 { get; set; }

        public string ExpressionString2 { get; set; }

        public double EvaluatedResult1 { get; set; }

        public double EvaluatedResult2 { get; set; }
    }
}
