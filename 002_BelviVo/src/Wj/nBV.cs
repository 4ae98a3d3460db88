/*
 * Describes a struct type whose instance fields all share one primitive type, recording the struct
 * type, that element type, the field count and the element size from Marshal.SizeOf. Instances
 * come from u0r, which hands Create and the type to O6X on mBF.M6u. Create runs ReadLayout, which
 * rejects unusable layouts by throwing, and then fills the fields through the private setters.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Wj
{
#pragma warning disable 660, 661

    public partial class nBV : IEquatable<nBV>
    {
        private Type structType;
        public Type D0I() => this.structType;
        private void SetStructType(Type value)
        {
            this.structType = value;
        }

        private int elementCount;
        public int X0L() => this.elementCount;
        private void SetElementCount(int value)
        {
            this.elementCount = value;
        }

        private int elementSize;
        public int T0x() => this.elementSize;
        private void SetElementSize(int value)
        {
            this.elementSize = value;
        }

        private Type elementType;
        public Type c0G() => this.elementType;
        private void SetElementType(Type value)
        {
            this.elementType = value;
        }

        /// <summary>
        /// Total byte size as element size times count: a struct of three float fields gives 4 * 3
        /// = 12, and H3X&lt;byte&gt; gives 1 * 4 = 4.
        /// </summary>
        public int W0f() => this.T0x() * this.X0L();

        public static nBV U0A<TStruct>() => nBV.u0r(typeof(TStruct));

        public static nBV u0r(Type type) => ((mBF)mBF.M6u).O6X<Type, nBV>(nBV.Create, type);

        private static nBV Create(Type type)
        {
            var r = new nBV();
            r.SetStructType(type);
            Type fieldType;
            int count;
            nBV.ReadLayout(type, out fieldType, out count);
            r.SetElementCount(count);
            r.SetElementType(fieldType);
            r.SetElementSize(Marshal.SizeOf(fieldType));
            return r;
        }

        private static void ReadLayout(Type type, out Type fieldType, out int count)
        {
            count = 0;
            // Static fields are excluded, so constants or shared values on the struct do not count
            // as elements.
            Type[] fieldTypes = type.GetFields(~BindingFlags.Static).Select(field => field.FieldType).ToArray();

            if (fieldTypes.Length == 0)
                throw new Exception(SJ0.Q903(16070));

            Type first = fieldTypes[0];
            // Every field must have the same type as the first; a single float among byte fields
            // throws here.
            if (fieldTypes.Count(t => t.Equals(first)) != fieldTypes.Length)
                throw new Exception(SJ0.Q903(15990));

            // Together with the primitive check below, this limits elements to types such as byte,
            // int or float.
            if (!first.IsValueType)
                throw new Exception(SJ0.Q903(16178));

            if (!first.IsPrimitive)
                throw new Exception(SJ0.Q903(16250));

            fieldType = first;
            count = fieldTypes.Length;
        }

        public bool Equals(nBV other) => this.T0a(other, nBV.wba.TypeAndElement);

        /// <summary>
        /// TypeAndElement compares struct and element types but not count; ElementAndCount ignores
        /// the struct type; ElementOnly compares only element types, so s3F&lt;byte&gt; and
        /// H3X&lt;byte&gt; match under it but not under ElementAndCount.
        /// </summary>
        public bool T0a(nBV other, nBV.wba mode)
        {
            switch (mode)
            {
                case nBV.wba.TypeAndElement:
                    return this.D0I() == other.D0I() && this.c0G() == other.c0G();
                case nBV.wba.ElementAndCount:
                    if (this.X0L() != other.X0L())
                        return false;
                    return this.c0G() == other.c0G();
                case nBV.wba.ElementOnly:
                    return this.c0G() == other.c0G();
                default:
                    throw new Exception(SJ0.Q903(16330));
            }
        }

        public override string ToString() => string.Format(SJ0.Q903(16372), this.D0I().Name, this.c0G().Name);
    }
}
