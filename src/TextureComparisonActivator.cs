/*
 * Scores how closely the painting canvas matches a reference texture by comparing colour
 * histograms built on the GPU. Reading comparisonValue starts at most one async readback per call:
 * first the reference histogram if it is missing, otherwise a canvas histogram refreshed after
 * timeInterval. When both histograms exist, the mean difference is stored, and the component
 * activates while that difference is at most activationThreshold. The getter always returns the
 * last stored value at once.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace BugAcademy
{
	public class TextureComparisonActivator : Activator
	{
		public ComputeShader shader;
		public PaintingCanvas paintingCanvas;
		public Texture2D compareTexture;

		public float comparisonValue
		{
			get {

				// Only one readback is in flight at a time, because both requests share
				// shaderBuffer.
				if (!readback)
				{
					if (compareTextureHistogram == null && compareTexture != null)
					{
						DispatchShader(compareTexture);
						readback = true;
						AsyncGPUReadback.Request(shaderBuffer, (AsyncGPUReadbackRequest request) => 
						{
							if (request.done && !request.hasError)
							{
								compareTextureHistogram = GetColorHistogram(request.GetData<uint>().ToArray());
								CalculateComparisonValue();
							}
							else
							{
								// A failed read clears the histogram, so a later getter call
								// retries it.
								compareTextureHistogram = null;
							}
							readback = false;
						});
					}
					else if (renderTextureHistogram == null || Time.time - time > timeInterval)
					{
						if (paintingCanvas.renderTexture != null)
						{
							DispatchShader(paintingCanvas.renderTexture);
							readback = true;
							AsyncGPUReadback.Request(shaderBuffer, (AsyncGPUReadbackRequest request) => 
							{
								if (request.done && !request.hasError)
								{
									renderTextureHistogram = GetColorHistogram(request.GetData<uint>().ToArray());
									CalculateComparisonValue();
								}
								else
								{
									renderTextureHistogram = null;
								}
								readback = false;
							});
						}
					}
				}

				return _comparisonValue; 
			}
		}

		public float activationThreshold;

		private int shaderHandleMain;
		private int shaderHandleInit;
		private int shaderHandleFinish;
		private ComputeBuffer shaderBuffer;

		private Color[] compareTextureHistogram;
		private Color[] renderTextureHistogram;

		private AsyncGPUReadbackRequest readbackRequest;
		private bool readback = false;
		private float time = 0;
		private const float timeInterval = 0.33f;

		/// <summary>
		/// Reads 1 until the first comparison finishes.
		/// </summary>
		private float _comparisonValue = 1;

		void Awake()
		{
			// Get handles for each shader function, and also set the shared "buff" shared buffer, for writing results to.
			shaderHandleMain = shader.FindKernel("Main");
			shaderHandleInit = shader.FindKernel("Init");
			shaderHandleFinish = shader.FindKernel("Finish");
			// Holds 64 elements of 16 bytes each. They read back as 256 uints, which
			// GetColorHistogram turns into 64 colours.
			shaderBuffer = new ComputeBuffer(4*16, 16);
			shader.SetBuffer(shaderHandleMain, "buff", shaderBuffer);
			shader.SetBuffer(shaderHandleInit, "buff", shaderBuffer);
			shader.SetBuffer(shaderHandleFinish, "buff", shaderBuffer);
		}

		void OnDestroy()
		{
			if (shaderBuffer != null)
			{
				shaderBuffer.Release();
				shaderBuffer = null;
			}
		}

		void DispatchShader(Texture texture)
		{
			shader.SetTexture(shaderHandleMain, "InputTexture", texture);

			// Init, Main and Finish run in that order on the same buffer.
			shader.Dispatch(shaderHandleInit, 1, 1, 1);
			
			// Integer division drops any remainder; a width of 100 gives 12 groups.
			shader.Dispatch(shaderHandleMain, texture.width/8, texture.height/8, 1);

			shader.Dispatch(shaderHandleFinish, 1, 1, 1);
		}

		void CalculateComparisonValue()
		{
			if (compareTextureHistogram != null && renderTextureHistogram != null)
			{
				_comparisonValue = HistogramDiff(compareTextureHistogram, renderTextureHistogram);
				time = Time.time;
				// A lower difference means a closer match, so activation needs a value at or below
				// the threshold.
				Activate(_comparisonValue <= activationThreshold);

				Debug.Log("New texture comparison value: " + _comparisonValue + ", time: " + Time.timeSinceLevelLoad);
			}
		}

		private Color[] GetColorHistogram(uint[] data)
		{
			Color[] histogram = new Color[data.Length/4];

			for (int i = 0; i < data.Length; i += 4)
			{
				// Uses the first three uints of each group of four, each divided by 255.
				histogram[i/4] = new Color(data[i + 0] / 255.0f, data[i + 1] / 255.0f, data[i + 2] / 255.0f);
			}

			return histogram;
		}

		private float HistogramDiff(Color[] h1, Color[] h2)
		{
			float diff = 0;
			for (int i = 0; i < h1.Length; i++)
			{
				diff += Mathf.Abs(h1[i].r - h2[i].r) + Mathf.Abs(h1[i].g - h2[i].g) + Mathf.Abs(h1[i].b - h2[i].b);
			}

			// Mean absolute channel difference over all bins; identical histograms give 0.
			// Example: one bin off by 0.3 in red, out of 64 bins, gives 0.3/192, about 0.0016.
			return diff / (h1.Length * 3);
		}

		private string HistogramToString(Color[] h)
		{
			string str = string.Empty;
			for (int i = 0; i < h.Length; i++)
			{
				str += "[" + i + "](r:" + h[i].r + ", g:" + h[i].g + ", b:" + h[i].b + ")";
			}

			return str;
		}

		public void SetCompareTexture(Texture2D newTexture)
		{
			compareTexture = newTexture;
			// Clearing the histogram makes the next getter call compute it again from the new
			// reference.
			compareTextureHistogram = null;
		}
	}
}
