namespace ZALRELIN.Serialization
{
    /// <summary>
    /// Notified when an object is serialized.
    /// </summary>
    public interface ISerializationCallback
    {
        /// <summary>
        /// Called on serialization.
        /// </summary>
        /// <param name="sender">The serialized object.</param>
        void OnSerialization(object sender);
    }
}
