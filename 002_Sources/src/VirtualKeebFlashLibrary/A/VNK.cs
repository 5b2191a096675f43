namespace A;

using System;

[Marker]
public static class ServiceProviderHelper
{
    [Marker]
    public static TService? GetService<TService>(IServiceProvider provider) where TService : class
    {
        return (TService?)provider.GetService(typeof(TService));
    }
}
