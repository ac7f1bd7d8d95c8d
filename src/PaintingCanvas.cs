/*
 * Lazily creates the canvas render texture on first read and sets it as the material's main
 * texture.
 */
using UnityEngine;

namespace BugAcademy
{
	public class PaintingCanvas : MyMonoBehaviour
	{
		private RenderTexture _renderTexture;
		public RenderTexture renderTexture
		{
			get
			{
				if (_renderTexture == null)
				{
					// Width follows the collider's x to y aspect, e.g. bounds 2 by 1 with height
					// 1024 gives 2048 by 1024.
					_renderTexture = new RenderTexture(Mathf.RoundToInt(bounds.size.x / bounds.size.y * textureHeight), textureHeight, 0);
					meshRenderer.material.SetTexture("_MainTex", _renderTexture);
				}
				return _renderTexture;
			}
		}
		public MeshRenderer meshRenderer;
		public MeshCollider meshCollider;
		public Bounds bounds => meshCollider.bounds;
		public int textureHeight = 1024;
	}
}
