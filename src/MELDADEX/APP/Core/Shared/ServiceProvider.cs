using System;
using System.Collections.Generic;

namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// The application's services, registered by their type.
    /// </summary>
    public class ServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// The application's one provider.
        /// </summary>
        public static ServiceProvider Instance { get; } = new ServiceProvider();

        /// <summary>
        /// Registers a service, in place of any earlier one of that type.
        /// </summary>
        public void RegisterService(Type type, object service)
        {
            services[type] = service;
        }

        /// <summary>
        /// Whether a service of the type is registered.
        /// </summary>
        public bool IsRegistered(Type type)
        {
            return services.ContainsKey(type);
        }

        /// <summary>
        /// The service registered for the type, or null.
        /// </summary>
        public object GetObject(Type type)
        {
            services.TryGetValue(type, out object service);
            return service;
        }
    }
}
