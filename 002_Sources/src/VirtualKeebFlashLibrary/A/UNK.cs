namespace A;

using System.ComponentModel.Design;

[Marker]
public static class ServiceContainerHelper
{
    [Marker]
    public static void AddService<TService>(IServiceContainer container, object service) where TService : class
    {
        container.AddService(typeof(TService), service);
    }

    [Marker]
    public static void AddService<TService>(IServiceContainer container, ServiceCreatorCallback callback) where TService : class
    {
        container.AddService(typeof(TService), callback);
    }

    [Marker]
    public static void RemoveService<TService>(IServiceContainer container) where TService : class
    {
        container.RemoveService(typeof(TService));
    }
}
