/*
 * On a change from off to on, saves a PNG of the painting canvas's render texture, or else of a
 * fresh render from the camera's target texture. The file goes to "Bug Academy" under the user's
 * Pictures folder. A localized tutorial message with the file path then shows for 5 seconds.
 */
using UnityEngine;
using System.IO;

namespace BugAcademy
{
    public class SaveTextureActiveObject : ActiveObject
    {
        public PaintingCanvas paintingCanvas;
        public Camera camera;
        /// <summary>
        /// Static, so all instances share one counter for the session.
        /// </summary>
        private static int index = 0;

        public override void Activate(bool activate)
        {
            // Read before base.Activate so that only a change from off to on saves a picture.
            bool wasActivated = this.IsActivated();
            base.Activate(activate);
            if (IsActivated() && !wasActivated)
            {
                RenderTexture renderTexture = null;
                string fileName = null;
                if (paintingCanvas != null)
                {
                    renderTexture = paintingCanvas.renderTexture;
                    fileName = "painting";
                }
                else if (camera != null && camera.targetTexture != null)
                {
                    camera.Render();
                    renderTexture = camera.targetTexture;
                    fileName = "diploma";
                }
                if (renderTexture != null)
                {
                    Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
                    // ReadPixels copies from RenderTexture.active, so it must point at the source
                    // first; RGB24 drops alpha.
                    RenderTexture.active = renderTexture;
                    texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
                    texture.Apply();
                    // The Create option makes the Pictures folder if it is missing.
                    string dir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures, System.Environment.SpecialFolderOption.Create), "Bug Academy");
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    string filePath;
                    // The loop skips existing names and advances index past each try: with
                    // painting_0 and painting_1 present, it writes painting_2 and leaves index at
                    // 3.
                    do
                    {
                        filePath = Path.Combine(dir, fileName + "_" + index + ".png");
                        index++;
                    }
                    while (File.Exists(filePath));
                    File.WriteAllBytes(filePath, texture.EncodeToPNG());
                    // Frees the temporary Texture2D once its PNG bytes are written.
                    Destroy(texture);
                    Debug.Log("Picture saved: " + filePath);

                    TutorialPanel.instance.Show(LocalizationManager.instance.GetText(LocalizationManager.TextId.Tutorial_Image_Saved) + ":\n" + filePath, 5.0f);
                }
            }
        }
    }
}
