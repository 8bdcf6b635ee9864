namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// Which days count as leave days: working days (Monday to Friday), business days (Monday to Saturday), or
    /// every calendar day; holidays never count except as calendar days.
    /// </summary>
    public enum LeaveDaysCategory
    {
        Working = 0,
        Business = 1,
        Calendar = 2,
    }
}
