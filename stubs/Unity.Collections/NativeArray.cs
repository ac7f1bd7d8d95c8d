// Stand-in for Unity.Collections.NativeArray<T> (engine native container): a managed array of the values, as returned by
// AsyncGPUReadbackRequest.GetData<T>.
using System;

namespace Unity.Collections
{
	public struct NativeArray<T> : IDisposable where T : struct
	{
		private T[] m_Array;

		internal NativeArray(T[] array) { m_Array = array; }

		public int Length => m_Array != null ? m_Array.Length : 0;

		public T this[int index]
		{
			get { return m_Array[index]; }
			set { m_Array[index] = value; }
		}

		public T[] ToArray() => m_Array != null ? (T[])m_Array.Clone() : new T[0];

		public void Dispose() { m_Array = null; }
	}
}
