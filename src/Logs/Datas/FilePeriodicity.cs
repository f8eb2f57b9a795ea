/*
 * How often a log moves to a new file; the statistics log uses PerHour.
 */
namespace LibLog.Logs.Datas {
    public enum FilePeriodicity {
        PerDay,
        PerHour,
        PerMonth
    }
}
