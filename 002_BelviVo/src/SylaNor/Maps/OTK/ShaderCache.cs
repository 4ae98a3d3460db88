/*
 * Builds each shader program once per rendering version and shader type, then keeps it in a static
 * cache for the rest of the process.
 */
using System;
using System.Collections.Concurrent;
using LanraVia;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Volatile shader cache based on C# dictionary that is cleared on every startup.
    /// </summary>
    public class ShaderCache
    {
        private static ObjectCache<string, ShaderProgram> _cache;

        static ShaderCache()
        {
            _cache = new ObjectCache<string, ShaderProgram>();
        }

        public static ShaderProgram Get(int renderingVersion, Type shaderType)
        {
            // The key uses only the type's short name, e.g. version 3 with ShaderPolylineDots
            // gives "3_ShaderPolylineDots".
            var hashKey = renderingVersion + "_" + shaderType.Name;

            if (_cache.ContainsKey(hashKey))
                return _cache[hashKey];

            // shaderType needs a parameterless constructor and must implement IShaders, or this
            // line throws.
            var shader = new ShaderProgram((IShaders)Activator.CreateInstance(shaderType));
            _cache.AddItem(hashKey, shader);
            
            return _cache[hashKey];
        }
    }
}
