/*
 * Activate starts the device camera. From then on, each frame turns the camera image into RGBA
 * bytes and asks ZXing for a barcode in it, and the first decoded text is passed to StartClient as
 * the server's address.
 */
using UnityEngine;
using ZXing;

// Joins the server whose address the phone's camera sees as a QR code.
public class ReadQR : MonoBehaviour
{
    WebCamTexture cameraTexture;
    BarcodeReaderGeneric reader = new BarcodeReaderGeneric();

    public void Activate()
    {
        cameraTexture = new WebCamTexture();
        cameraTexture.Play();
    }

    void Update()
    {
        if (cameraTexture == null || !cameraTexture.isPlaying) return;

        var pixels = cameraTexture.GetPixels32();
        // The array holds four bytes per pixel in r, g, b, a order, the layout that
        // BitmapFormat.RGBA32 describes; a 200 by 200 frame gives 160000 bytes.
        var rgba = new byte[pixels.Length * 4];
        for (var i = 0; i < pixels.Length; i++)
        {
            rgba[i * 4] = pixels[i].r;
            rgba[i * 4 + 1] = pixels[i].g;
            rgba[i * 4 + 2] = pixels[i].b;
            rgba[i * 4 + 3] = pixels[i].a;
        }
        var result = reader.Decode(new RGBLuminanceSource(rgba, cameraTexture.width, cameraTexture.height, RGBLuminanceSource.BitmapFormat.RGBA32));
        if (result == null) return;

        // Once the camera is stopped, the check at the top of Update returns, so only the first
        // successful read connects.
        cameraTexture.Stop();
        NetworkManager.Instance.StartClient(result.Text);
    }
}
