// Stand-in for Resolver of SimpleAuth: the registry of the implementations SimpleAuth creates
// its services from (such as the token store).
using System;
using System.Collections.Generic;

namespace SimpleAuth
{
    public static class Resolver
    {
        private static readonly Dictionary<Type, Type> _registered = new Dictionary<Type, Type>();

        public static void Register(Type service, Type implementation)
        {
            lock (_registered)
                _registered[service] = implementation;
        }
    }
}
