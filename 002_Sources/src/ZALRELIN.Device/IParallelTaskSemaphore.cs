using System.Threading;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Semaphore limiting parallel tasks.
    /// </summary>
    public interface IParallelTaskSemaphore
    {
        /// <summary>
        /// Waits for a free slot.
        /// </summary>
        bool WaitOne();

        /// <summary>
        /// Waits for a free slot or one of the other handles.
        /// </summary>
        /// <param name="otherWaitHandlers">Other handles to wait for.</param>
        bool WaitOne(WaitHandle[] otherWaitHandlers);

        /// <summary>
        /// Releases one slot.
        /// </summary>
        int Release();

        /// <summary>
        /// Releases several slots.
        /// </summary>
        /// <param name="releaseCount">Number of slots.</param>
        int Release(int releaseCount);
    }
}
