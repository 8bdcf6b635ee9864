namespace Valrezo.EntityFramework.Interfaces
{
    /// <summary>
    /// How a new scope stands to an ambient one: None always opens a scope of its own; JoinExisting
    /// and JoinExistingOrCreateNewNoTransaction join the ambient scope when there is one.
    /// </summary>
    public enum DbContextScopeOption
    {
        None,
        JoinExisting,
        JoinExistingOrCreateNewNoTransaction
    }
}
