using System;

// When the player was first asked to rate the game, and whether they rated it or declined.
public class RateManager
{
    public DateTime date;
    public bool rated, declined;

    public RateManager(DateTime date, bool rated, bool declined)
    {
        this.date = date;
        this.rated = rated;
        this.declined = declined;
    }
}

// The same record in the form the save file keeps: the date as UTC ticks.
[Serializable]
public class SerializableRateManager
{
    public long date;
    public bool rated, declined;

    public SerializableRateManager()
    {
    }

    public SerializableRateManager(RateManager rate)
    {
        date = rate.date.Ticks;
        rated = rate.rated;
        declined = rate.declined;
    }

    public RateManager ToRateManager()
    {
        return new RateManager(new DateTime(date, DateTimeKind.Utc), rated, declined);
    }
}
