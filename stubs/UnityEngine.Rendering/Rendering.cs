// Stand-in for UnityEngine.Rendering.AsyncGPUReadback, AsyncGPUReadbackRequest and ShadowCastingMode (engine GPU
// placeholders): a readback copies the buffer's bytes when asked and answers at the start of the next frame
// (EngineLoop.frameStarted), calling its callback with a done request.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Unity.Collections;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		On = 1,
		ShadowsOnly = 3
	}

	public struct AsyncGPUReadbackRequest
	{
		internal sealed class State
		{
			public byte[] data;
			public bool done;
			public bool hasError;
			public Action<AsyncGPUReadbackRequest> callback;
		}

		private readonly State m_State;

		internal AsyncGPUReadbackRequest(State state) { m_State = state; }

		public bool done => m_State != null && m_State.done;
		public bool hasError => m_State == null || m_State.hasError;

		/// <summary>The bytes read, as values of T; only valid once done without error.</summary>
		public NativeArray<T> GetData<T>(int layer = 0) where T : struct
		{
			if (!done || hasError)
				throw new InvalidOperationException("Cannot access the data as it is not available");
			return new NativeArray<T>(MemoryMarshal.Cast<byte, T>(m_State.data).ToArray());
		}
	}

	public static class AsyncGPUReadback
	{
		private static readonly List<AsyncGPUReadbackRequest.State> pending = new List<AsyncGPUReadbackRequest.State>();

		static AsyncGPUReadback()
		{
			EngineLoop.frameStarted += CompletePending;
			EngineLoop.resetting += () => pending.Clear();
		}

		public static AsyncGPUReadbackRequest Request(ComputeBuffer src, Action<AsyncGPUReadbackRequest> callback = null)
		{
			AsyncGPUReadbackRequest.State state = new AsyncGPUReadbackRequest.State { callback = callback };
			if (src == null || src.data == null)
				state.hasError = true;
			else
				state.data = (byte[])src.data.Clone();
			pending.Add(state);
			return new AsyncGPUReadbackRequest(state);
		}

		/// <summary>Answers the requests made before this frame; requests made by the callbacks wait for the next one.</summary>
		private static void CompletePending()
		{
			AsyncGPUReadbackRequest.State[] answering = pending.ToArray();
			pending.Clear();
			foreach (AsyncGPUReadbackRequest.State state in answering)
			{
				state.done = true;
				state.callback?.Invoke(new AsyncGPUReadbackRequest(state));
			}
		}
	}
}
