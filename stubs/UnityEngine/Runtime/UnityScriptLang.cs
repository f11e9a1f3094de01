// Stand-in for the UnityScript runtime (UnityScript.Lang.dll): the JavaScript-style Array, the Extensions
// the compiler calls for `.length`, and the builtin functions parseInt/parseFloat.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace UnityScript.Lang
{
	// A growable list kept in CollectionBase.InnerList, as the real one is (MountainPath casts it to CollectionBase).
	public class Array : CollectionBase
	{
		public Array() { }
		public Array(int capacity) { InnerList.Capacity = capacity; }
		public Array(params object[] items) { InnerList.AddRange(items); }
		public Array(IEnumerable items) { foreach (object o in items) InnerList.Add(o); }

		public static implicit operator Array(System.Array a) { return new Array((IEnumerable)a); }

		public object this[int index]
		{
			get { return InnerList[index]; }
			set { while (InnerList.Count <= index) InnerList.Add(null); InnerList[index] = value; }
		}
		public int length
		{
			get { return InnerList.Count; }
			set { while (InnerList.Count < value) InnerList.Add(null); if (InnerList.Count > value) InnerList.RemoveRange(value, InnerList.Count - value); }
		}
		public void Add(object value) { InnerList.Add(value); }
		public int Push(object value) { InnerList.Add(value); return InnerList.Count; }
		public object Pop()
		{
			int i = InnerList.Count - 1;
			object o = InnerList[i];
			InnerList.RemoveAt(i);
			return o;
		}
		public object Shift() { object o = InnerList[0]; InnerList.RemoveAt(0); return o; }
		public System.Array ToBuiltin(Type type) { return InnerList.ToArray(type); }
		public string Join(string separator)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < InnerList.Count; i++) { if (i > 0) sb.Append(separator); sb.Append(InnerList[i]); }
			return sb.ToString();
		}
		public override string ToString() { return Join(","); }
	}

	public static class Extensions
	{
		public static int get_length(this System.Array a) { return a.Length; }
		public static int get_length(this string s) { return s.Length; }
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }
		public static int parseInt(float value) { return (int)value; }
		public static float parseFloat(string value) { return float.Parse(value, CultureInfo.InvariantCulture); }
	}
}
