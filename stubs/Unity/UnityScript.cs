// Stand-in for the UnityScript runtime (UnityScript.Lang): its growable untyped Array, as scripts
// converted from UnityScript use it.
using System;
using System.Collections;

namespace UnityScript.Lang
{
    /// <summary>UnityScript's list of any values; setting an index past the end grows it.</summary>
    public class Array : CollectionBase
    {
        public Array() { }

        /// <summary>A UnityScript Array holding the elements of a built-in array.</summary>
        public static implicit operator Array(System.Array a)
        {
            var array = new Array();
            array.InnerList.AddRange(a);
            return array;
        }

        public int length
        {
            get { return Count; }
        }

        public object this[int index]
        {
            get { return InnerList[index]; }
            set
            {
                while (InnerList.Count <= index) InnerList.Add(null);
                InnerList[index] = value;
            }
        }

        /// <summary>Removes and returns the first element (null when empty).</summary>
        public object Shift()
        {
            if (InnerList.Count == 0) return null;
            object first = InnerList[0];
            InnerList.RemoveAt(0);
            return first;
        }

        /// <summary>Sorts in place, in ascending order, and returns this array.</summary>
        public Array Sort()
        {
            InnerList.Sort();
            return this;
        }

        /// <summary>A built-in array of that element type with the same elements.</summary>
        public System.Array ToBuiltin(Type type)
        {
            return InnerList.ToArray(type);
        }
    }
}
