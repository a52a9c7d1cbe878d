/*
 * Converts Unix timestamps to dates and reads the current local clock as epoch seconds. It also
 * renders a duration as its largest unit plus the next unit's remainder, each with a one-letter
 * suffix. Each letter is the first character of a localised text looked up through the
 * configuration singleton's localisation.
 */
using System;
using System.Text;

public class TimeUtils
{
    public TimeUtils()
    {
    }

    public static readonly string TIME_FORMATTING = "{0}{1}";
    public static readonly string SPACE_TIME_FORMATTING = " {0}{1}";
    public static readonly string DAYS_STRING = "000.text.days";
    public static readonly string HOURS_STRING = "000.text.hours";
    public static readonly string MINUTES_STRING = "000.text.minutes";
    public static readonly string SECONDS_STRING = "000.text.seconds";

    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private static readonly double MaxUnixSeconds = (DateTime.MaxValue - UnixEpoch).TotalSeconds;

    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        // A value larger than the most seconds a DateTime can hold from the epoch is read as
        // milliseconds; any smaller value is read as seconds.
        return unixTimeStamp > MaxUnixSeconds
            ? UnixEpoch.AddMilliseconds(unixTimeStamp)
            : UnixEpoch.AddSeconds(unixTimeStamp);
    }

    public static int GetTimeStampSeconds()
    {
        // The int cast drops fractional seconds.
        return (int)(DateTime.Now - UnixEpoch).TotalSeconds;
    }

    public static string GetVerboseTime(int seconds)
    {
        Localisation loc = Singleton<Configuration>.Instance.Localization;
        var verboseTime = new StringBuilder();

        int minutes = 0, hours = 0, days = 0;
        // Each nested test picks the largest whole unit. The next unit's remainder follows only
        // when it is nonzero, and anything smaller is dropped, so 3725 gives 1 hour 2 minutes and
        // 90061 gives 1 day 1 hour.
        if ((minutes = seconds / 60) > 0)
        {
            if ((hours = minutes / 60) > 0)
            {
                if ((days = hours / 24) > 0)
                {
                    // Substring(0, 1) throws if the localised text is empty.
                    verboseTime.AppendFormat(TIME_FORMATTING, days, loc.GetText(DAYS_STRING).Substring(0, 1));
                    if (hours % 24 > 0)
                    {
                        verboseTime.AppendFormat(SPACE_TIME_FORMATTING, hours % 24, loc.GetText(HOURS_STRING).Substring(0, 1));
                    }
                }
                else
                {
                    verboseTime.AppendFormat(TIME_FORMATTING, hours, loc.GetText(HOURS_STRING).Substring(0, 1));
                    if (minutes % 60 > 0)
                    {
                        verboseTime.AppendFormat(SPACE_TIME_FORMATTING, minutes % 60, loc.GetText(MINUTES_STRING).Substring(0, 1));
                    }
                }
            }
            else
            {
                verboseTime.AppendFormat(TIME_FORMATTING, minutes, loc.GetText(MINUTES_STRING).Substring(0, 1));
                if (seconds % 60 > 0)
                {
                    verboseTime.AppendFormat(SPACE_TIME_FORMATTING, seconds % 60, loc.GetText(SECONDS_STRING).Substring(0, 1));
                }
            }
        }
        else
        {
            // Anything under a minute, including zero or negative input, prints the raw seconds
            // count.
            verboseTime.AppendFormat(TIME_FORMATTING, seconds, loc.GetText(SECONDS_STRING).Substring(0, 1));
        }
        return verboseTime.ToString();
    }
}
