/*
 * Depreciation methods 1 to 5 without Description attributes, so GetDescription returns the member
 * names.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum DepreciationMethod
    {
        StraightLine = 1,
        DecliningBalance = 2,
        DoubleDeclining = 3,
        SumYearDigits = 4,
        VariableDeclining = 5,
    }
}
