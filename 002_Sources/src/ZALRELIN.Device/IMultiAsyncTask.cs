using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A task made of several asynchronous tasks.
    /// </summary>
    public interface IMultiAsyncTask
    {
        /// <summary>
        /// The child tasks.
        /// </summary>
        ICollection<IAsyncTask> Tasks { get; }

        /// <summary>
        /// Number of succeeded tasks.
        /// </summary>
        int SucceededCount { get; }

        /// <summary>
        /// Number of failed tasks.
        /// </summary>
        int FailuredCount { get; }
    }
}
