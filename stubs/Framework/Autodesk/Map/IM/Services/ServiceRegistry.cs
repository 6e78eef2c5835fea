// Stand-in for the framework's service registry: services held in memory and found by type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Services
{
    public class ServiceRegistry
    {
        public enum RegisterStatus
        {
            Success,
            AlreadyRegistered
        }

        private readonly List<IService> services = new List<IService>();

        /// <summary>The process-wide services (command adapter, registry service).</summary>
        public static ServiceRegistry GlobalServices { get; } = new ServiceRegistry();

        /// <summary>
        /// The registry of the active application: the one a registered
        /// <see cref="IRegistryService"/> names, else that of <see cref="Forms.Application.Active"/>.
        /// </summary>
        public static ServiceRegistry Active
        {
            get
            {
                var registryService = GlobalServices.GetService<IRegistryService>();
                if (registryService != null)
                    return registryService.Active;
                return Forms.Application.Active?.Services;
            }
        }

        /// <summary>
        /// The first registered service that is of the given type (class or interface); an application's registry
        /// that has none hands on to the process-wide services; else null.
        /// </summary>
        public IService GetService(Type type)
        {
            IService service;
            lock (services)
                service = services.FirstOrDefault(type.IsInstanceOfType);
            return service ?? (this == GlobalServices ? null : GlobalServices.GetService(type));
        }

        public T GetService<T>() where T : class
        {
            return GetService(typeof(T)) as T;
        }

        public RegisterStatus RegisterService(IService service)
        {
            return RegisterService(service, true, false);
        }

        /// <summary>
        /// Adds a service. A service of the same class already registered is replaced when
        /// <paramref name="replaceExisting"/> is set, else the new one is refused. With <paramref name="registerRequiredServices"/>
        /// the service then registers what it needs.
        /// </summary>
        public RegisterStatus RegisterService(IService service, bool registerRequiredServices, bool replaceExisting)
        {
            if (service == null) throw new ArgumentNullException(nameof(service));
            lock (services)
            {
                IService existing = services.FirstOrDefault(s => s.GetType() == service.GetType());
                if (existing != null)
                {
                    if (!replaceExisting) return RegisterStatus.AlreadyRegistered;
                    services.Remove(existing);
                }
                services.Add(service);
            }
            if (registerRequiredServices)
                service.RegisterRequiredServices();
            return RegisterStatus.Success;
        }

        /// <summary>Removes the service; the caller keeps it and decides when to dispose it.</summary>
        public bool DeregisterService(IService service)
        {
            lock (services)
                return services.Remove(service);
        }

        /// <summary>Removes and disposes every service, the last registered first.</summary>
        internal void Clear()
        {
            List<IService> all;
            lock (services)
            {
                all = new List<IService>(services);
                services.Clear();
            }
            for (int i = all.Count - 1; i >= 0; i--)
                all[i].Dispose();
        }
    }
}
