using System;

namespace Obroria.RobotCore.Time
{
    /// <summary>
    /// The current time, behind an interface so that time-dependent code can be given another clock.
    /// </summary>
    public interface IClock
    {
        DateTime Now { get; }
        DateTime UtcNow { get; }
    }

    public class Clock : IClock
    {
        public DateTime Now => DateTime.Now;
        public DateTime UtcNow => DateTime.UtcNow;
    }

    public interface IDateTimeCalculator
    {
    }

    public class DateTimeCalculator : IDateTimeCalculator
    {
    }

    public interface ITimerFactory
    {
    }

    public class TimerFactory : ITimerFactory
    {
    }
}
