namespace Syromex.Library;

using System;

public static class ServiceProviderHelper
{
    public static TService? GetService<TService>(IServiceProvider provider) where TService : class
    {
        return (TService?)provider.GetService(typeof(TService));
    }
}
