// Stand-in for the Boo language runtime (Boo.Lang) that UnityScript code converted to C# calls:
// array equality and unboxing as RuntimeServices does them.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>True for the same array, or two arrays of the same length with equal elements.</summary>
        public static bool op_Equality(Array lhs, Array rhs)
        {
            if (ReferenceEquals(lhs, rhs)) return true;
            if (lhs == null || rhs == null || lhs.Length != rhs.Length) return false;
            for (int i = 0; i < lhs.Length; i++)
                if (!Equals(lhs.GetValue(i), rhs.GetValue(i))) return false;
            return true;
        }

        /// <summary>The boxed number as an int.</summary>
        public static int UnboxInt32(object value) { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
    }
}
