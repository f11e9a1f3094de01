// Stand-in for the Boo runtime (Boo.Lang.dll) that compiled UnityScript calls: Boo.Lang.Runtime.RuntimeServices.
// Also declares the namespace uScript (the uScript visual-scripting plug-in), which src only imports.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static bool IsNumber(object o)
		{
			return o is int || o is float || o is double || o is long || o is short || o is byte || o is sbyte
				|| o is uint || o is ulong || o is ushort || o is decimal || o is char;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs == null || rhs == null)
			{
				// A destroyed UnityEngine.Object equals null, through the engine's own == operator.
				object some = lhs ?? rhs;
				if (some is UnityEngine.Object) return (UnityEngine.Object)some == null;
				return some.Equals(null);
			}
			if (IsNumber(lhs) && IsNumber(rhs))
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			MethodInfo op = FindOperator(lhs.GetType(), "op_Equality", lhs, rhs) ?? FindOperator(rhs.GetType(), "op_Equality", lhs, rhs);
			if (op != null) return (bool)op.Invoke(null, new object[] { lhs, rhs });
			return lhs.Equals(rhs);
		}

		static MethodInfo FindOperator(Type t, string name, object lhs, object rhs)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (m.Name != name) continue;
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 2 && p[0].ParameterType.IsInstanceOfType(lhs) && p[1].ParameterType.IsInstanceOfType(rhs)) return m;
			}
			return null;
		}

		public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }
		public static string op_Addition(string lhs, object rhs) { return string.Concat(lhs, Convert.ToString(rhs, CultureInfo.InvariantCulture)); }
		public static string op_Addition(object lhs, string rhs) { return string.Concat(Convert.ToString(lhs, CultureInfo.InvariantCulture), rhs); }

		public static bool op_Member(object lhs, IList rhs)
		{
			if (rhs == null) return false;
			foreach (object o in rhs) if (EqualityOperator(lhs, o)) return true;
			return false;
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (value is IConvertible && (toType.IsPrimitive || toType == typeof(decimal) || toType == typeof(string)))
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			foreach (string name in new string[] { "op_Implicit", "op_Explicit" })
				foreach (Type t in new Type[] { value.GetType(), toType })
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
					{
						ParameterInfo[] p = m.GetParameters();
						if (m.Name == name && m.ReturnType == toType && p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value))
							return m.Invoke(null, new object[] { value });
					}
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}
	}
}

namespace uScript
{
	public static class Namespace { }
}
