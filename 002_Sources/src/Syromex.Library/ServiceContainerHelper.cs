namespace Syromex.Library;

using System.ComponentModel.Design;

public static class ServiceContainerHelper
{
    public static void AddService<TService>(IServiceContainer container, object service) where TService : class
    {
        container.AddService(typeof(TService), service);
    }

    public static void AddService<TService>(IServiceContainer container, ServiceCreatorCallback callback) where TService : class
    {
        container.AddService(typeof(TService), callback);
    }

    public static void RemoveService<TService>(IServiceContainer container) where TService : class
    {
        container.RemoveService(typeof(TService));
    }
}
