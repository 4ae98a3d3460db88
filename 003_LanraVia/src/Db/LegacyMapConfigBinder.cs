using System;
using System.Runtime.Serialization;

namespace LanraVia.Db
{
    /// <summary>
    /// Reads the calibration files of the old program: their types are looked up by name in this
    /// assembly, whatever assembly wrote them.
    /// </summary>
    public class LegacyMapConfigBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            return typeof(LegacyMapConfigBinder).Assembly.GetType(typeName) ?? Type.GetType(typeName + ", " + assemblyName);
        }
    }
}
