// Stand-in for the UnityScript / Boo runtime: UnityScript's Array, its length extension, and Boo's string + and ==.
using System;
using System.Collections;

namespace UnityScript.Lang
{
    public class Array : CollectionBase
    {
        public int length { get { return Count; } }
        public object this[int index] { get { return InnerList[index]; } set { InnerList[index] = value; } }
        public void Add(object value) { InnerList.Add(value); }
        public void push(object value) { InnerList.Add(value); }
        public void reverse() { InnerList.Reverse(); }
        public void Sort() { InnerList.Sort(); }
        public System.Array ToBuiltin(Type type) { return InnerList.ToArray(type); }
    }

    public static class Extensions
    {
        public static int get_length(System.Array array) { return array.Length; }
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string a, string b) { return a + b; }
        public static string op_Addition(string a, object b) { return a + b; }
        /// <summary>
        /// Uses object.Equals, so numbers of different types compare unequal, unlike Boo, which
        /// compares numbers by value.
        /// </summary>
        public static bool EqualityOperator(object a, object b) { return Equals(a, b); }
    }
}
