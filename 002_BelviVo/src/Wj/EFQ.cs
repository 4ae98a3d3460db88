/*
 * Resolves serialized type names to runtime types. Each lookup first tries the runtime's own
 * resolution of the combined type and assembly name. Only when that fails does it map the name
 * onto a fixed set of types by substring tests. Names that match nothing yield null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Qv7.Declares;

namespace Wj
{
    public class EFQ : SerializationBinder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
public override Type BindToType(string assemblyName, string typeName)
        {
            // The format string merges typeName and assemblyName into one text, and every later
            // check runs on that text, so a fragment can match in either part.
            string qualifiedName = string.Format(SJ0.Q903(14626), typeName, assemblyName);

            Type type = Type.GetType(qualifiedName);

            // A type the runtime can already find takes precedence over all the mappings below, so
            // the remapping applies only to names that do not resolve.
            if (type != null)
                return type;

            // Tests run in this order and the first match returns, so a name containing fragments
            // from several branches gets the earliest branch's type.
            if (qualifiedName.Contains(SJ0.Q903(14646))
             || qualifiedName.Contains(SJ0.Q903(14670))
             || qualifiedName.Contains(SJ0.Q903(14682))
             || qualifiedName.Contains(SJ0.Q903(14704)))
                return FromToken(16777220);

            if (qualifiedName.Contains(SJ0.Q903(14742)))
                return FromToken(33554886);

            if (qualifiedName.Contains(SJ0.Q903(14776)))
                return FromToken(33554881);

            if (qualifiedName.Contains(SJ0.Q903(14802))
             || qualifiedName.Contains(SJ0.Q903(14824))
             || qualifiedName.Contains(SJ0.Q903(14848))
             || qualifiedName.Contains(SJ0.Q903(14870))
             || qualifiedName.Contains(SJ0.Q903(14890))
             || qualifiedName.Contains(SJ0.Q903(14906))
             || qualifiedName.Contains(SJ0.Q903(14932))
             || qualifiedName.Contains(SJ0.Q903(14948)))
                return FromToken(16777236);

            if (qualifiedName.Contains(SJ0.Q903(14960)))
                return FromToken(33554884);

            if (qualifiedName.Contains(SJ0.Q903(14984)))
                return FromToken(33554882);

            if (qualifiedName.Contains(SJ0.Q903(15004)))
                return FromToken(33554883);

            // Two branches return constructed generic list types directly instead of going through
            // a token.
            if (qualifiedName.Contains(SJ0.Q903(15022)))
                return typeof(List<CalibrationPoint>);

            if (qualifiedName.Contains(SJ0.Q903(15114)))
                return FromToken(33554888);

            if (qualifiedName.Contains(SJ0.Q903(15150)))
                return typeof(List<object>);

            return null;
        }

        /// <summary>
        /// Converts a metadata token into a Type through the runtime handle that GJG.RP9YtD
        /// produces for it.
        /// </summary>
        private static Type FromToken(int token)
        {
            return Type.GetTypeFromHandle(GJG.RP9YtD(token));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public EFQ()
        {
            RJo.KP9YRz();
        }
    }
}
