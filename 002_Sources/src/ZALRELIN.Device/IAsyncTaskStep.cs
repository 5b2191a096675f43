using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A step of an asynchronous task.
    /// </summary>
    public interface IAsyncTaskStep : IDisposable
    {
        /// <summary>
        /// Marks the step as completed.
        /// </summary>
        void Complete();
    }
}
