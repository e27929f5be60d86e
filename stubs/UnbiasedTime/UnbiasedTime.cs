// Stand-in for UnbiasedTime in the form the game calls it (static Now and UtcNow; the stock plug-in
// corrects the device clock against changes by the player): a plain clock, the system's time.
using System;

public static class UnbiasedTime
{
    public static DateTime Now()
    {
        return DateTime.Now;
    }

    public static DateTime UtcNow()
    {
        return DateTime.UtcNow;
    }
}
