namespace PelmeNia.OtherMethods
{
    /// <summary>
    /// The current time in a user's time zone (the "timezone" claim); UTC when the zone is unknown.
    /// </summary>
    public class CountryTime
    {
        public DateTime GetTime(string timeZone)
        {
            try
            {
                return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, timeZone);
            }
            catch (Exception)
            {
                return DateTime.UtcNow;
            }
        }
    }
}
