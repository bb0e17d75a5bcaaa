using System.Globalization;

namespace HealthyPlusCore.Helpers;

public static class DateTimeHelper
{
    public static DateTime ResetTime(DateTime date) => date.Date;

    /// <summary>
    /// The same day at the given time; null stays null.
    /// </summary>
    public static DateTime? ChangeTime(DateTime? date, int hours, int minutes, int seconds, int milliseconds)
        => date?.Date.Add(new TimeSpan(0, hours, minutes, seconds, milliseconds));

    /// <summary>
    /// Reads "09:00" and also "9:00 AM".
    /// </summary>
    public static TimeSpan ParseTime(string time)
        => TimeSpan.TryParse(time, CultureInfo.InvariantCulture, out var span)
            ? span
            : DateTime.Parse(time, CultureInfo.InvariantCulture).TimeOfDay;

    /// <summary>
    /// "09:00 - 09:25": booking Insert splits this on '-' and GetById joins it back with " - ".
    /// </summary>
    public static string FormatTimeSlot(TimeSpan start, TimeSpan end)
        => $"{start:hh\\:mm} - {end:hh\\:mm}";
}
