namespace Syromex.Library;

using System;
using System.Collections;
using System.ComponentModel.Design;

public class LocalServiceContainer : MarshalByRefObject, IServiceContainer, IServiceProvider, IDisposable
{
    private static Type[] s_defaultServices;
    private IServiceProvider? parentProvider;
    private Hashtable? services;

    /// <summary>
    /// Creates a new service container.
    /// </summary>
    public LocalServiceContainer() { }

    /// <summary>
    /// Creates a new service container with a parent service provider.
    /// </summary>
    public LocalServiceContainer(IServiceProvider parent)
    {
        parentProvider = parent;
    }

    /// <summary>
    /// Array of services that are always available.
    /// </summary>
    static LocalServiceContainer()
    {
        // We need to be able to treat the service containe as a service...
        s_defaultServices = [typeof(IServiceContainer), typeof(IServiceProvider)];
    }

    /// <summary>
    /// Returns null so the remoted instance does not expire.
    /// </summary>
    public override object? InitializeLifetimeService()
    {
        return null;
    }

    /// <summary>
    /// Adds the specified service to the service container.
    /// </summary>
    public void AddService(Type serviceType, ServiceCreatorCallback callback)
    {
        AddService(serviceType, callback, false);
    }

    /// <summary>
    /// Adds the specified service to the service container.
    /// </summary>
    public void AddService(Type serviceType, object serviceInstance)
    {
        AddService(serviceType, serviceInstance, false);
    }

    /// <summary>
    /// Adds the specified service to the service container.
    /// </summary>
    public virtual void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
    {
        if (promote)
        {
            var container = Container;
            if (container != null)
            {
                container.AddService(serviceType, callback, promote);
                return;
            }
        }

        if (serviceType == null)
            throw new ArgumentNullException(nameof(serviceType));
        if (callback == null)
            throw new ArgumentNullException(nameof(callback));
        if (Services.ContainsKey(serviceType))
            throw new ArgumentException(string.Format(StringTable.Get(6529), serviceType.FullName), nameof(serviceType));

        Services[serviceType] = callback;
    }

    /// <summary>
    /// Adds the specified service to the service container.
    /// </summary>
    public virtual void AddService(Type serviceType, object serviceInstance, bool promote)
    {
        if (promote)
        {
            var container = Container;
            if (container != null)
            {
                container.AddService(serviceType, serviceInstance, promote);
                return;
            }
        }

        if (serviceType == null)
            throw new ArgumentNullException(nameof(serviceType));
        if (serviceInstance == null)
            throw new ArgumentNullException(nameof(serviceInstance));

        // If this COM object implements the service object, then don't require the
        //  instance to derive from the service type, otherwise it must.
        if (serviceInstance is not ServiceCreatorCallback)
            if (!serviceInstance.GetType().IsCOMObject)
                if (!serviceType.IsAssignableFrom(serviceInstance.GetType()))
                    throw new ArgumentException(
                        string.Format(StringTable.Get(6712), serviceType.FullName));

        if (Services.ContainsKey(serviceType))
            throw new ArgumentException(string.Format(StringTable.Get(6529), serviceType.FullName),
                nameof(serviceType));

        Services[serviceType] = serviceInstance;
    }

    /// <summary>
    /// Disposes the container and all the objects it is storing.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Disposes the container and all the objects it is storing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            var table = services;
            services = null;
            if (table != null)
            {
                foreach (var key in table.Values)
                    if (key is IDisposable disposable)
                        disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Retrieves the requested service.
    /// </summary>
    public virtual object? GetService(Type serviceType)
    {
        object? serviceInstance = null;

        // A few services are automatically available
        foreach (var type in DefaultServices)
            if (serviceType == type)
            {
                serviceInstance = this;
                break;
            }

        // If it wasn't one of our invariants, it must be in the table
        serviceInstance ??= Services[serviceType];

        // ServiceCreatorCallback - invoke it and see if we get an instance
        //     back
        if (serviceInstance is ServiceCreatorCallback cb)
        {
            serviceInstance = cb(this, serviceType);

            // If we got an instance back, verify it
            if (serviceInstance != null)
                if (!serviceInstance.GetType().IsCOMObject && !serviceType.IsAssignableFrom(serviceInstance.GetType()))
                    serviceInstance = null;


            // Always store the latest instance of the service
            Services[serviceType] = serviceInstance;
        }

        // If we still didn't get anything, ask our parent.
        if (serviceInstance == null && parentProvider != null)
            serviceInstance = parentProvider.GetService(serviceType);

        return serviceInstance;
    }

    /// <summary>
    /// Removes the specified service type from the service container.
    /// </summary>
    public void RemoveService(Type serviceType)
    {
        RemoveService(serviceType, false);
    }

    /// <summary>
    /// Removes the specified service type from the service container.
    /// </summary>
    public virtual void RemoveService(Type serviceType, bool promote)
    {
        if (promote)
        {
            var container = Container;
            if (container != null)
            {
                container.RemoveService(serviceType, promote);
                return;
            }
        }

        if (serviceType == null)
            throw new ArgumentNullException(nameof(serviceType));

        Services.Remove(serviceType);
    }

    /// <summary>
    /// Returns the service container of the parent service provider, or null if there is no
    /// parent service provider or it offers no service container.
    /// </summary>
    private IServiceContainer? Container
    {
        get
        {
            IServiceContainer? targetContainer = null;
            if (parentProvider != null)
                targetContainer = parentProvider.GetService(typeof(IServiceContainer)) as IServiceContainer;

            return targetContainer;
        }
    }

    protected virtual Type[] DefaultServices => s_defaultServices;

    /// <summary>
    /// Returns the hashtable we use to store services.  This is lazily created to
    /// reduce the working set for people creating service containers just to expose their
    /// own services for delegating to the parent provider.
    /// </summary>
    private Hashtable Services => services ??= new Hashtable();
}
