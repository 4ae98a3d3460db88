/*
 * Binds delegate-typed static fields to methods at run time by resolving metadata tokens against
 * one assembly's manifest module. The static constructor calls RJo.KP9YRz first, then caches the
 * manifest module of the type whose handle GJG.RP9YtD returns, and VP9YRR relies on that cached
 * module. For a given number, VP9YRR resolves a type. For each of that type's public fields, it
 * resolves a method from the field's own token and stores a delegate of that type over the method.
 * The other small methods each wrap one reflection call, take object arguments and cast them
 * inside.
 */
using System;
using System.Reflection;

namespace Wj
{
    internal class MJ5
    {
        internal delegate void cJy(object o);

        /// <summary>
        /// Set once by the static constructor. It is held as object and cast to Module inside
        /// ResolveType and ResolveMethod.
        /// </summary>
        internal static object manifestModule;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void VP9YRR(int typemdt)
        {
            // Adding the constant to typemdt forms the token passed to Module.ResolveType. The
            // resolved type serves both as the source of the fields and as the delegate type.
            System.Type type = ResolveType(manifestModule, 33554432 + typemdt);
            FieldInfo[] fields = type.GetFields();

            FieldInfo field;
            MethodInfo method;

            for (int i = 0; i < fields.Length; i++)
            {
                field = fields[i];
                // The method token comes from the field's own metadata token plus a fixed offset,
                // so each field is paired with its target method by token, not by name.
                method =
                    (MethodInfo)ResolveMethod(manifestModule, GetMetadataToken(field) + 100663296);
                // A null target stores the delegate in a static field. Delegate.CreateDelegate
                // throws if the method does not match the delegate type, which ends the loop.
                SetFieldValue(field, null, (MulticastDelegate)CreateDelegate(type, method));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MJ5()
        {
            // Sets no state; it only repeats the RJo.KP9YRz call.
            Initialize();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static MJ5()
        {
            RJo.KP9YRz();
            // RJo.KP9YRz must run before the module is looked up here, because VP9YRR needs
            // manifestModule set.
            manifestModule = System.Type.GetTypeFromHandle(GetTypeHandle(33556758)).Assembly.ManifestModule;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Type ResolveType(object a, int b)
        {
            return ((System.Reflection.Module)a).ResolveType(b);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetMetadataToken(object a)
        {
            return ((MemberInfo)a).MetadataToken;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ResolveMethod(object a, int b)
        {
            return ((Module)a).ResolveMethod(b);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateDelegate(System.Type a, object b)
        {
            return Delegate.CreateDelegate(a, (MethodInfo)b);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetFieldValue(object a, object b, object c)
        {
            ((FieldInfo)a).SetValue(b, c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
            RJo.KP9YRz();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle GetTypeHandle(int token)
        {
            return GJG.RP9YtD(token);
        }
    }
}
