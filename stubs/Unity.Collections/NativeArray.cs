// Stand-in for Unity.Collections.NativeArray<T> (engine native container): a managed array of the values, as returned by
// AsyncGPUReadbackRequest.GetData<T>.
using System;

namespace Unity.Collections
{
	public struct NativeArray<T> : IDisposable where T : struct
	{
		private T[] m_Array;

		internal NativeArray(T[] array) { m_Array = array; }

		public T[] ToArray() => m_Array != null ? (T[])m_Array.Clone() : new T[0];

		public void Dispose() { m_Array = null; }
	}
}
