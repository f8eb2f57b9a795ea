/*
 * Empty marker taken as "S pS = default(S)" before the caller-information parameters of every Log
 * and Section overload, so that positional arguments never bind to pFile, pMethod or pLine.
 */
namespace LibLog.Logs.Datas {
    public struct S {
    }
}
