namespace A
{
    [TNK]
    public static class QUK
    {
        /// <summary>
        /// Gets the result, if any, of the
        /// task
        /// </summary>
        [TNK]
        public static object I(AGK I, int Z)
        {
            LHK result;

            result = I.WaitResult(Z);

            return result.Result;
        }

        /// <summary>
        /// Gets the error code, if any, of the task.
        /// Returns zero if no task exists or the task
        /// does not have a error code
        /// </summary>
        [TNK]
        public static int acw(AGK I, int Z)
        {
            LHK result;

            result = I.WaitResult(Z);

            return result.ErrorCode;
        }
    }
}
