// Stand-in for Boo.Lang.Runtime.RuntimeServices: the late-bound casts, unboxing, operators and member
// access that the UnityScript-to-C# conversion left in the scripts.
using System;
using System.Collections;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		const BindingFlags Instance = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;

		// Cast or convert: null stays null, numbers and bools convert to each other, other types by
		// assignability or a user-defined conversion operator.
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
			{
				return value;
			}
			if (!toType.IsEnum && IsNum(Type.GetTypeCode(toType), true) && IsNum(Code(value), true))
			{
				return Convert.ChangeType(value, toType);
			}
			MethodInfo op = Conversion(value.GetType(), toType);
			if (op == null)
			{
				throw new InvalidCastException("Cannot cast " + value.GetType() + " to " + toType + ".");
			}
			return op.Invoke(null, new object[] { value });
		}

		// A negative index counts from the end, as in UnityScript.
		public static int NormalizeArrayIndex(Array target, int index)
		{
			return index < 0 ? index + target.Length : index;
		}

		public static int UnboxInt32(object value)
		{
			return value is int i ? i : Number(value).ToInt32(null);
		}

		public static float UnboxSingle(object value)
		{
			return value is float f ? f : Number(value).ToSingle(null);
		}

		public static bool UnboxBoolean(object value)
		{
			return value is bool b ? b : Number(value).ToBoolean(null);
		}

		// UnityScript truth: null, false, 0 and "" are false; an object with an implicit bool
		// conversion (a destroyed engine object) asks it; any other object is true.
		public static bool ToBool(object value)
		{
			if (value == null)
			{
				return false;
			}
			if (value is bool b)
			{
				return b;
			}
			if (value is string s)
			{
				return s.Length != 0;
			}
			if (IsNum(Code(value), false))
			{
				return Convert.ToDouble(value) != 0;
			}
			MethodInfo op = Conversion(value.GetType(), typeof(bool));
			return op == null || (bool)op.Invoke(null, new object[] { value });
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs)
			{
				return true;
			}
			if (lhs == null || rhs == null)
			{
				return (lhs ?? rhs).Equals(null);
			}
			TypeCode a = Code(lhs), b = Code(rhs);
			if (IsNum(a, false) && IsNum(b, false))
			{
				return a < TypeCode.Single && b < TypeCode.Single
					? Convert.ToInt64(lhs) == Convert.ToInt64(rhs)
					: Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			}
			if (lhs is Array x && rhs is Array y)
			{
				return op_Equality(x, y);
			}
			return lhs.Equals(rhs) || rhs.Equals(lhs);
		}

		// string + anything concatenates; numbers add in the wider of the two types.
		public static object op_Addition(object lhs, object rhs)
		{
			if (lhs is string || rhs is string)
			{
				return string.Concat(lhs, rhs);
			}
			TypeCode a = Code(lhs), b = Code(rhs);
			if (!IsNum(a, false) || !IsNum(b, false))
			{
				throw new InvalidOperationException("Operator + is not defined for " + lhs + " and " + rhs + ".");
			}
			TypeCode t = (TypeCode)Math.Max((int)a, (int)b);
			if (t == TypeCode.Decimal)
			{
				return Convert.ToDecimal(lhs) + Convert.ToDecimal(rhs);
			}
			if (t == TypeCode.Double)
			{
				return Convert.ToDouble(lhs) + Convert.ToDouble(rhs);
			}
			if (t == TypeCode.Single)
			{
				return Convert.ToSingle(lhs) + Convert.ToSingle(rhs);
			}
			return t >= TypeCode.UInt32 ? (object)(Convert.ToInt64(lhs) + Convert.ToInt64(rhs)) : Convert.ToInt32(lhs) + Convert.ToInt32(rhs);
		}

		public static bool op_Equality(Array lhs, Array rhs)
		{
			if (lhs == rhs)
			{
				return true;
			}
			if (lhs == null || rhs == null || lhs.Length != rhs.Length)
			{
				return false;
			}
			for (int i = 0; i < lhs.Length; i++)
			{
				if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i)))
				{
					return false;
				}
			}
			return true;
		}

		// `x in y`: a substring of a string, a key of a dictionary, an item of any other collection.
		public static bool op_Member(object lhs, object rhs)
		{
			if (rhs is string s)
			{
				return lhs != null && s.Contains(lhs.ToString());
			}
			if (rhs is IDictionary d)
			{
				return lhs != null && d.Contains(lhs);
			}
			foreach (object o in (IEnumerable)rhs)
			{
				if (EqualityOperator(lhs, o))
				{
					return true;
				}
			}
			return false;
		}

		public static object GetProperty(object target, string name)
		{
			MemberInfo m = Member(target, name);
			return m is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)m).GetValue(target);
		}

		public static object SetProperty(object target, string name, object value)
		{
			MemberInfo m = Member(target, name);
			if (m is PropertyInfo p)
			{
				p.SetValue(target, Coerce(value, p.PropertyType));
			}
			else
			{
				FieldInfo f = (FieldInfo)m;
				f.SetValue(target, Coerce(value, f.FieldType));
			}
			return value;
		}

		static MemberInfo Member(object target, string name)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				MemberInfo[] m = t.GetMember(name, MemberTypes.Property | MemberTypes.Field, Instance);
				if (m.Length > 0)
				{
					return m[0];
				}
			}
			throw new MissingMemberException(target.GetType().FullName, name);
		}

		// A user-defined implicit or explicit conversion from `from` to `to`, declared on either type.
		static MethodInfo Conversion(Type from, Type to)
		{
			foreach (Type t in new Type[] { from, to })
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
				{
					if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && to.IsAssignableFrom(m.ReturnType)
						&& m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
					{
						return m;
					}
				}
			}
			return null;
		}

		static IConvertible Number(object value)
		{
			if (value == null)
			{
				throw new NullReferenceException("Cannot unbox null.");
			}
			if (!IsNum(Code(value), true))
			{
				throw new InvalidCastException("Cannot unbox " + value.GetType() + " as a number.");
			}
			return (IConvertible)value;
		}

		static TypeCode Code(object value)
		{
			return value is IConvertible c ? c.GetTypeCode() : TypeCode.Object;
		}

		static bool IsNum(TypeCode c, bool withBool)
		{
			return (c >= TypeCode.SByte && c <= TypeCode.Decimal) || (withBool && c == TypeCode.Boolean);
		}
	}
}
