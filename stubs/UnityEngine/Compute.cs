// Stand-in for UnityEngine.ComputeShader and ComputeBuffer (engine GPU placeholders): kernels are named handles and their
// bound buffers and textures are kept, but Dispatch computes nothing; a buffer keeps the bytes set into it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ComputeShader : Object
	{
		private readonly List<string> m_Kernels = new List<string>();
		private readonly Dictionary<string, object> m_Bindings = new Dictionary<string, object>();

		/// <summary>Index of the named kernel; a name is given the next index the first time it is asked for.</summary>
		public int FindKernel(string name)
		{
			int index = m_Kernels.IndexOf(name);
			if (index < 0)
			{
				m_Kernels.Add(name);
				index = m_Kernels.Count - 1;
			}
			return index;
		}

		public void SetBuffer(int kernelIndex, string name, ComputeBuffer buffer) => m_Bindings[CheckKernel(kernelIndex) + ":" + name] = buffer;
		public void SetTexture(int kernelIndex, string name, Texture texture) => m_Bindings[CheckKernel(kernelIndex) + ":" + name] = texture;

		/// <summary>Checks the kernel and group counts; the GPU work itself is not rebuilt.</summary>
		public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ)
		{
			CheckKernel(kernelIndex);
			if (threadGroupsX < 0 || threadGroupsY < 0 || threadGroupsZ < 0)
				throw new ArgumentException("Thread group count is below zero.");
		}

		private int CheckKernel(int kernelIndex)
		{
			if (kernelIndex < 0 || kernelIndex >= m_Kernels.Count)
				throw new ArgumentException("Kernel index (" + kernelIndex + ") out of range");
			return kernelIndex;
		}
	}

	public sealed class ComputeBuffer : IDisposable
	{
		private byte[] m_Data;

		public ComputeBuffer(int count, int stride)
		{
			this.count = count;
			this.stride = stride;
			m_Data = new byte[count * stride];
		}

		public int count { get; }
		public int stride { get; }

		/// <summary>The bytes held, or null once released.</summary>
		internal byte[] data => m_Data;

		/// <summary>Copies an array of plain values into the buffer, from its start.</summary>
		public void SetData(Array data)
		{
			Buffer.BlockCopy(data, 0, m_Data, 0, Math.Min(Buffer.ByteLength(data), m_Data.Length));
		}

		public void Release()
		{
			m_Data = null;
		}

		public void Dispose() => Release();
	}
}
