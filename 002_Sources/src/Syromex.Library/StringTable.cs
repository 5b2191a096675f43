namespace Syromex.Library
{
    using System.Collections.Generic;

    /// <summary>
    /// The program's string table: an id is the previous id plus twice the previous string's length plus one.
    /// </summary>
    public static class StringTable
    {
        private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
        {
            { 10, "." },
            { 935, "Cannot read column {0} as Int32: {1}." },
            { 1010, "Cannot read column {0} as Int64: {1}. " },
            { 1087, "Cannot read column {0} as Boolean: '{1}'." },
            { 1170, "Cannot read column {0} as String: {1}" },
            { 1245, "Failed to cast '{0}' into {1}" },
            { 6342, "Not ready" },
            { 6445, "PATH" },
            { 6454, "LD_LIBRARY_PATH" },
            { 6529, "The service {0} already exists in the service container." },
            { 6712, "The service instance must derive from or implement {0}." },
            { 6823, "yyyy-MM-ddTHH:mm:ssZ" },
            { 6864, "Cannot convert Mac seconds to a date: {0}, value {1}" },
            { 6969, "Cannot convert Unix seconds to date: {0}, value {1}" },
            { 7072, "Cannot read Unix milliseconds as date: {0}, value {1}" },
            { 7179, "Cannot convert Apple time to a date: {0}, value {1}" },
            { 7282, "Cannot convert date to Mac seconds: {0}, value {1}" },
            { 7383, "Cannot get Unix seconds of a date: {0}, value {1}" },
            { 7482, "Cannot get Unix milliseconds of date: {0} value {1}" },
            { 7585, "Cannot get Apple seconds of date: {0}, value: {1}" },
            { 7684, "yyyy-MM-dd'T'HH:mm:ss" },
            { 7727, "Cannot backup file." },
            { 7766, "Cannot restore file." },
            { 7807, "Cannot delete backup." },
            { 7850, ".tmp" },
            { 7859, "Cannot delete directory {0} " },
            { 7916, "Cannot delete file {0} " },
            { 7963, "explorer.exe" },
            { 7988, "/select,\"" },
            { 8007, "\"" },
            { 8010, "/d/c " },
            { 8021, "cmd.exe" },
            { 9450, "/" },
            { 9453, "{0} - {1}" },
            { 9472, "[{0}] [{1}] {2}" },
            { 9503, "FileTracer failed to write message: {0}" },
            { 9582, "{0}_{1}.log" },
            { 9605, "yyyy-MM-dd_HH-mm-ss-fff" },
            { 9652, "{0}_{1}{2}.log" },
            { 9681, "FileTracer failed to prepare the log file name {0}" },
            { 9782, "Inner exception:" },
            { 15920, "Cannot import a null node." },
            { 15973, "Cannot import nodes of type '{0}'." },
            { 16620, "Completion callbacks failed" },
            { 16675, "Cannot get the task result." },
            { 17153, "Cannot terminate '{0}' " },
            { 17376, "values" },
            { 17389, "\\n" },
        };

        /// <summary>
        /// Gets the string of an id.
        /// </summary>
        public static string Get(int id)
        {
            return strings[id];
        }
    }
}
