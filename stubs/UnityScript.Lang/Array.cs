// Stand-in for UnityScript.Lang.Array: UnityScript's growable untyped list.
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : CollectionBase
	{
		public object this[int index]
		{
			get { return InnerList[index]; }
			set { InnerList[index] = value; }
		}

		/// <summary>
		/// Read-only here; UnityScript's Array also lets length be set to resize it.
		/// </summary>
		public int length
		{
			get { return InnerList.Count; }
		}

		public void Add(object value)
		{
			InnerList.Add(value);
		}

		public void Remove(object value)
		{
			InnerList.Remove(value);
		}

		public static implicit operator Array(System.Array items)
		{
			if (items == null)
			{
				return null;
			}
			Array a = new Array();
			a.InnerList.AddRange(items);
			return a;
		}
	}
}
