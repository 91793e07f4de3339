// Stand-in for the Boo language runtime (Boo.Lang) that UnityScript code converted to C# calls:
// string concatenation, array equality and unboxing as RuntimeServices does them.
using System;
using System.Globalization;

namespace Boo.Lang
{
    /// <summary>Nothing of Boo.Lang itself is used; this keeps the namespace that the converted
    /// scripts import.</summary>
    internal static class Namespace
    {
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>Concatenation; null counts as empty.</summary>
        public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

        /// <summary>Concatenation with the value's text; null counts as empty.</summary>
        public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }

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
