/*
 * Converts server millisecond timestamps to DateTime and checks whether two dates share a
 * Sunday-started week.
 */
using System;

public class DateUtil
{
	public DateUtil(){}

	public static DateTime ConvertServerTimeToDateTime(long milliseconds)
	{
		DateTime timeStart = new DateTime(1970, 1, 1);  
		
		// Adds 28,800,000 ms (eight hours), then multiplies by 10000 to get 100-ns ticks; 0 ms
		// yields the epoch plus eight hours.
		long ticks = timeStart.Ticks + (milliseconds + 28800000) * 10000;
		return new DateTime(ticks);
	}

    public static bool isSameWeek(DateTime a, DateTime b)
    {
        TimeSpan ts;
        if (a > b)
        {
            ts = a.Date - b.Date;
        }
        else
        {
            ts = b.Date - a.Date;
        }
        double totalDays = ts.TotalDays;
        int dayOfWeek = Convert.ToInt32((a > b ? a : b).DayOfWeek);
        // DayOfWeek counts Sunday as 0, so a later Sunday with an earlier Saturday (gap 1 > 0) is
        // false, while a later Wednesday (3) with an earlier Monday (gap 2) is true.
        if (totalDays >= 7 || totalDays > dayOfWeek)
        {
            return false;
        }
        return true;
    }
}
