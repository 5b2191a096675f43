using ZALRELIN.Device;

namespace A
{
    public static class QUK
    {
        /// <summary>
        /// Gets the result, if any, of the
        /// task
        /// </summary>
        public static object I(this IAsyncTask I, int Z)
        {
            IAsyncTaskCompletedEventArgs result;

            result = I.WaitResult(Z);

            return result.Result;
        }

        /// <summary>
        /// Gets the error code, if any, of the task.
        /// Returns zero if no task exists or the task
        /// does not have a error code
        /// </summary>
        public static int acw(this IAsyncTask I, int Z)
        {
            IAsyncTaskCompletedEventArgs result;

            result = I.WaitResult(Z);

            return result.ErrorCode;
        }
    }
}
