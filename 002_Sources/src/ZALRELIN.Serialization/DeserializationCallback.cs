namespace ZALRELIN.Serialization
{
    /// <summary>
    /// Called after an object has been deserialized.
    /// </summary>
    /// <param name="sender">The deserialized object.</param>
    public delegate void DeserializationCallback(object sender);

    /// <summary>
    /// Called after an object has been deserialized.
    /// </summary>
    /// <param name="sender">The deserialized object.</param>
    public delegate void DeserializationCallback<T>(T sender);
}
