using System;
using System.Collections.Generic;
using UnityEngine;


namespace UnityLibrary.Services
{
    /// <summary>
    /// Process-wide registry of services, at most one per ServiceType; it outlives scene loads.
    /// </summary>
    public static class Container
    {
        private static readonly Dictionary<Type, IService> services = new Dictionary<Type, IService>();

        /// <summary>
        /// Registers the service under its ServiceType; an entry already there is kept and the new
        /// service is dropped with a warning.
        /// </summary>
        public static void Add<T>(T service) where T : IService
        {
            if (services.ContainsKey(service.ServiceType))
            {
                Debug.LogWarning(string.Format("Container: {0} is already registered", service.ServiceType.Name));
                return;
            }
            services.Add(service.ServiceType, service);
        }

        /// <summary>
        /// Registers the service under its ServiceType, replacing any entry there.
        /// </summary>
        public static void AddOrReplace(IService service)
        {
            services[service.ServiceType] = service;
        }

        /// <summary>
        /// The service registered under T, or null.
        /// </summary>
        public static T Get<T>() where T : class
        {
            return Get<T>(null);
        }

        /// <summary>
        /// The service registered under T, or the fallback (which is not registered).
        /// </summary>
        public static T Get<T>(T fallback) where T : class
        {
            IService service;
            return services.TryGetValue(typeof(T), out service) ? (T)service : fallback;
        }

        public static bool Contains<T>()
        {
            return services.ContainsKey(typeof(T));
        }

        public static void Remove<T>()
        {
            services.Remove(typeof(T));
        }
    }
}
