using System;
using System.Collections.Generic;

namespace InstEngine
{
    /// <summary>
    /// Служба установщика, доступная через DiContainer.
    /// </summary>
    public interface IInstallerService
    {
    }

    /// <summary>
    /// Реестр служб программы: служба регистрируется при запуске и разрешается по типу.
    /// </summary>
    public static class DiContainer
    {
        private static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

        public static void Register<T>(T service)
        {
            lock (Services)
                Services[typeof(T)] = service;
        }

        public static bool IsRegistered<T>()
        {
            lock (Services)
                return Services.ContainsKey(typeof(T));
        }

        public static T Resolve<T>()
        {
            lock (Services)
                return (T)Services[typeof(T)];
        }
    }
}
