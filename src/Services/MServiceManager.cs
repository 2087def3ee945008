/*
 * Keeps one shared instance of each service type, creating it with its parameterless constructor
 * the first time it is asked for and reusing it after that.
 */
using System;
using System.Collections.Generic;
using SeldaLor.Services.Apis;
using SeldaLor.Services.Core;
using SeldaLor.Services.LogicService;

namespace SeldaLor.Services
{
    internal static class MServiceManager
    {
        private static readonly Dictionary<Type, MService> Services = new Dictionary<Type, MService>();

        public static T GetService<T>() where T : MService, new()
        {
            // The key is the exact requested type, so a service stored under a base type is not
            // found when a derived type is requested.
            if (Services.TryGetValue(typeof(T), out MService service))
                return (T)service;

            var newService = new T();
            Services.Add(typeof(T), newService);

            return newService;
        }
    }
}
