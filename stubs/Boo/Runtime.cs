// Stand-in for Unity's Boo/UnityScript runtime (Boo.Lang.dll, UnityScript.Lang.dll), which the game's
// scripts converted from UnityScript still call. Not available here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>UnityScript's ==: null-safe; numbers of different types compare by value.</summary>
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == null || rhs == null) return lhs == null && rhs == null;
			if (lhs is UnityEngine.Object a && rhs is UnityEngine.Object b) return a == b;
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}

		static bool IsNumber(object o) => o is int || o is float || o is double || o is long || o is short || o is byte || o is decimal;

		/// <summary>Converts a value to a type; a UnityScript Array becomes a typed array.</summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (value is UnityScript.Lang.Array list && toType.IsArray)
			{
				var typed = System.Array.CreateInstance(toType.GetElementType(), list.length);
				for (int i = 0; i < list.length; i++) typed.SetValue(Coerce(list[i], toType.GetElementType()), i);
				return typed;
			}
			return Convert.ChangeType(value, toType);
		}
	}
}

namespace UnityScript.Lang
{
	/// <summary>UnityScript's dynamic Array.</summary>
	public class Array : IEnumerable
	{
		internal readonly List<object> items = new List<object>();

		public int length => items.Count;
		public object this[int index] { get => items[index]; set => items[index] = value; }
		public void push(object value) => items.Add(value);
		public void Clear() => items.Clear();
		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}
}
