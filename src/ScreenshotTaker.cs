/*
 * Captures one frame from this camera as a PNG. TakeScreenshot points the camera at a temporary
 * render texture and sets a flag. After the next render into that texture, OnPostRender reads the
 * pixels, encodes them and opens an asynchronous save dialog. The dialog's callback writes the
 * file when given a non-empty path, then releases the texture and sends the camera back to the
 * screen.
 */
using System.IO;
using UnityEngine;

public class ScreenshotTaker : MonoBehaviour
{
    private bool takeScreenshotOnNextFrame;

    private void OnPostRender()
    {
        if (takeScreenshotOnNextFrame)
        {
            takeScreenshotOnNextFrame = false;
            RenderTexture renderTexture = GetComponent<Camera>().targetTexture;

            Texture2D renderResult = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.ARGB32, false);
            Rect rect = new Rect(0, 0, renderTexture.width, renderTexture.height);
            // ReadPixels copies from the active render target, which during OnPostRender is this
            // camera's texture.
            renderResult.ReadPixels(rect, 0, 0);

            byte[] byteArray = renderResult.EncodeToPNG();
            Destroy(renderResult);

            SFB.StandaloneFileBrowser.SaveFilePanelAsync("Save File", "", "According To Plan Screenshot", "png", (string path) => 
            {
                if (path != "")
                {
                    File.WriteAllBytes(path, byteArray);
                }

                // Until this callback runs, the camera keeps rendering into the texture instead of
                // the screen.
                RenderTexture.ReleaseTemporary(renderTexture);
                GetComponent<Camera>().targetTexture = null;
            });
        }
    }

    public void TakeScreenshot(int width, int height)
    {
        GetComponent<Camera>().targetTexture = RenderTexture.GetTemporary(width, height, 16);
        takeScreenshotOnNextFrame = true;
    }
}
