namespace A
{
    using System.Collections.Generic;

    /// <summary>
    /// Copies a collection into an array.
    /// </summary>
    public static class NOK
    {
        public static T[] I<T>(IEnumerable<T> values)
        {
            return new List<T>(values).ToArray();
        }
    }
}
