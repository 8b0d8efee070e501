using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;

namespace Common
{
    /// <summary>
    /// Service locator: one registered instance per type, and the program's event aggregator.
    /// </summary>
    public static class Workflow
    {
        private static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        /// <summary>
        /// Set by CommonModule.Initialize when the host gives one.
        /// </summary>
        public static IEventAggregator EventAggregator { get; set; } = new EventAggregator();

        public static void RegisterInstance<T>(T instance)
        {
            lock (Instances)
                Instances[typeof(T)] = instance;
        }

        /// <summary>
        /// The instance registered for T, or null when there is none.
        /// </summary>
        public static T Get<T>()
        {
            lock (Instances)
            {
                object instance;
                return Instances.TryGetValue(typeof(T), out instance) ? (T)instance : default(T);
            }
        }

        public static T GetOrThrow<T>()
        {
            var instance = Get<T>();
            if (instance == null)
                throw new InvalidOperationException($"{typeof(T).Name} is not registered");
            return instance;
        }
    }
}
