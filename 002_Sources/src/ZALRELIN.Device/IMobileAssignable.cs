using System;

namespace ZALRELIN.Device
{
    public interface IMobileAssignable
    {
        /// <summary>
        /// Apply settings from a source object, replacing all current settings.
        /// </summary>
        /// <param name="source">Sink object that will be assigned by this objec.</param>
        void Assign(Object source);
    }
}
