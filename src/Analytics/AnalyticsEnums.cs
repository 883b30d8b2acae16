/*
 * Three enums with explicit integer values: the outcomes an event-recording call can report, a
 * scale of logging verbosity, and a user gender that includes None.
 */
namespace Analytics
{
    public enum EventRecordStatus
    {
        Failed = 0,
        Recorded = 1,
        UniqueCountExceeded = 2,
        ParamsCountExceeded = 3,
        LogCountExceeded = 4,
        LoggingDelayed = 5,
    }

    public enum LogLevel
    {
        None = 0,
        CriticalOnly = 1,
        Debug = 2,
        All = 3,
    }

    public enum UserGender
    {
        None = 0,
        Male = 1,
        Female = 2,
    }
}
