// Stand-in for UnityScript.Lang.UnityRuntimeServices: the late-bound for-in loop, typeof and method
// call helpers, and the write-back of value-type changes, that converted UnityScript code calls.
using System;
using System.Collections;
using System.Reflection;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		// `for (x in obj)`: null loops zero times; a UnityScript Array yields an enumerator that
		// Update can write through; anything else must be enumerable.
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null)
			{
				return new object[0].GetEnumerator();
			}
			if (obj is IEnumerator e)
			{
				return e;
			}
			if (obj is Array a)
			{
				return new ListEnumerator(a);
			}
			return ((IEnumerable)obj).GetEnumerator();
		}

		// Writes the loop variable back into the Array being looped over; a no-op for other loops.
		public static void Update(IEnumerator e, object newValue)
		{
			if (e is ListEnumerator le)
			{
				le.list[le.index] = newValue;
			}
		}

		public static Type GetTypeOf(object o)
		{
			return o == null ? null : o.GetType();
		}

		// A late-bound call: the public instance method of that name whose parameters take the arguments.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != name || ps.Length != args.Length)
				{
					continue;
				}
				bool ok = true;
				for (int i = 0; i < ps.Length && ok; i++)
				{
					Type t = ps[i].ParameterType;
					ok = args[i] == null ? !t.IsValueType : t.IsInstanceOfType(args[i]);
				}
				if (ok)
				{
					return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				}
			}
			throw new MissingMethodException(target.GetType().FullName, name);
		}

		// After a late-bound change to a value, stores it back into its owner, as long as the values
		// are value types (a reference needs no write-back, so the chain stops there).
		public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
		{
			foreach (ValueTypeChange c in changes)
			{
				if (!(c.Value is ValueType) || !c.Propagate())
				{
					break;
				}
			}
		}

		public abstract class ValueTypeChange
		{
			public object Target;
			public object Value;

			protected ValueTypeChange(object target, object value)
			{
				Target = target;
				Value = value;
			}

			public abstract bool Propagate();
		}

		public class MemberValueTypeChange : ValueTypeChange
		{
			public string Member;

			public MemberValueTypeChange(object target, string member, object value) : base(target, value)
			{
				Member = member;
			}

			public override bool Propagate()
			{
				RuntimeServices.SetProperty(Target, Member, Value);
				return true;
			}
		}

		sealed class ListEnumerator : IEnumerator
		{
			internal readonly IList list;
			internal int index = -1;

			internal ListEnumerator(IList list)
			{
				this.list = list;
			}

			public object Current
			{
				get { return list[index]; }
			}

			public bool MoveNext()
			{
				return ++index < list.Count;
			}

			public void Reset()
			{
				index = -1;
			}
		}
	}
}
