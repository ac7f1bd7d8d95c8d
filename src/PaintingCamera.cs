/*
 * Points an orthographic camera at the painting canvas bounds and renders into the canvas render
 * texture. It clears to white only on the first frame; after that it clears depth only, so earlier
 * frames accumulate in the texture.
 */
using UnityEngine;

namespace BugAcademy
{
	[RequireComponent(typeof(Camera))]
	public class PaintingCamera : MyMonoBehaviour
	{
		new private Camera camera;
		private bool firstRender = false;
		public PaintingCanvas paintingCanvas;

		private void Awake()
		{
			this.camera = GetComponent<Camera>();
			this.camera.targetTexture = this.paintingCanvas.renderTexture;
			this.camera.orthographic = true;
			// Half the canvas height makes the view span the canvas vertically.
			this.camera.orthographicSize = this.paintingCanvas.bounds.size.y / 2;
			this.camera.transform.position = this.paintingCanvas.bounds.center + new Vector3(0, 0, -60);
		}

		// for one frame
		private void OnPreRender()
		{
			if (firstRender == false)
			{
				this.camera.clearFlags = CameraClearFlags.SolidColor;
				this.camera.backgroundColor = Color.white;
				firstRender = true;
			}
			else
			{
				this.camera.clearFlags = CameraClearFlags.Depth;
			}
		}
	}
}
