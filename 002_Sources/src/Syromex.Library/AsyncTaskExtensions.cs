using ZALRELIN.Device;

namespace Syromex.Library
{
    public static class AsyncTaskExtensions
    {
        /// <summary>
        /// Gets the result, if any, of the
        /// task
        /// </summary>
        public static object GetResult(this IAsyncTask task, int ms)
        {
            IAsyncTaskCompletedEventArgs result;

            result = task.WaitResult(ms);

            return result.Result;
        }

        /// <summary>
        /// Gets the error code, if any, of the task.
        /// Returns zero if no task exists or the task
        /// does not have a error code
        /// </summary>
        public static int GetErrorCode(this IAsyncTask task, int ms)
        {
            IAsyncTaskCompletedEventArgs result;

            result = task.WaitResult(ms);

            return result.ErrorCode;
        }
    }
}
