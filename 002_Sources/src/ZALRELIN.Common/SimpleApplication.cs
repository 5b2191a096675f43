using System.Reflection;

namespace ZALRELIN.Common
{
    /// <summary>
    /// Facts about the running application.
    /// </summary>
    public static class SimpleApplication
    {
        /// <summary>
        /// The path of the application's executable.
        /// </summary>
        public static string ExecutablePath
        {
            get { return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location; }
        }

        /// <summary>
        /// The name of the application's product.
        /// </summary>
        public static string ProductName
        {
            get { return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name; }
        }
    }
}
