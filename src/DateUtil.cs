using System;

public class DateUtil
{
	public DateUtil(){}

	public static DateTime ConvertServerTimeToDateTime(long milliseconds)
	{
		DateTime timeStart = new DateTime(1970, 1, 1);  
		
		long l = timeStart.Ticks;
		long lTime = l + (milliseconds + 28800000) * 10000;
		
		DateTime toNow = new DateTime(lTime);
		return toNow;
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
        double dayTotalDay = ts.TotalDays;
        int dayOfWeek = Convert.ToInt32((a > b ? a : b).DayOfWeek);
        if (dayTotalDay >= 7 || dayTotalDay > dayOfWeek)
        {
            return false;
        }
        return true;
    }
}
