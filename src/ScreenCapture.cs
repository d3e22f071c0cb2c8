/*
 * Renders the assigned camera to image files. PrintScreen renders one frame at resWidth by
 * resHeight and writes a PNG. CreateSpriteSheet arms a timed capture: LateUpdate advances a clock
 * and marks the next cell due, and OnRenderImage copies the rendered frame into that cell of one
 * large atlas texture. Once every cell is filled, LateUpdate restores the frame step cap, saves the
 * atlas and turns the camera off. CaptureScreen fills one cell on demand.
 */
using System;
using System.IO;
using CC;
using UnityEngine;


public class ScreenCapture : MonoBehaviour
{

    public Camera camera;
    /// <summary>
    /// Size of one capture; the atlas holds xCount by yCount of these, e.g. 4 x 2550 = 10200 by 4 x
    /// 3300 = 13200 pixels with the defaults.
    /// </summary>
    public int resWidth = 2550;
    public int resHeight = 3300;
    public int xCount = 4;
    public int yCount = 4;
    public Texture2D completeTexture;


    public float imagesPerSec = 5f;
    /// <summary>
    /// Seconds of play that the whole sheet spans.
    /// </summary>
    public float printDuration = 1f;
    /// <summary>
    /// -1 while idle; otherwise seconds since CreateSpriteSheet.
    /// </summary>
    float duration = -1f;
    /// <summary>
    /// Cell being captured, -1 before the first; each row holds xCount cells.
    /// </summary>
    int nextId = -1;
    /// <summary>
    /// Time.maximumDeltaTime before CreateSpriteSheet capped it; restored when the sheet is saved.
    /// </summary>
    float maximumDeltaTimeBefore;
    RenderTexture cameraTexture;
    /// <summary>
    /// Set by LateUpdate and consumed by the next OnRenderImage, so one frame is copied per marked
    /// cell.
    /// </summary>
    private bool canRender;

    public static string ScreenShotName(string name, int width, int height)
    {
        if (string.IsNullOrEmpty(name))
            return string.Format("{0}/screen_{1}x{2}_{3}.png", Application.dataPath, width, height, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
        else
            return Application.dataPath + "/" + name + ".png";
    }

    void LateUpdate()
    {
        if (duration >= 0)
        {
            float tempFPS = xCount * yCount / printDuration;
            duration += Time.deltaTime;

            // Cell due at this time: with 16 cells over 1 second, 0.2 s elapsed gives (int)(0.2 *
            // 16) = 3, while nextId moves up by only one per frame.
            if (nextId < (int)(duration * tempFPS))
            {
                if (nextId < xCount * yCount)
                {
                    nextId++;
                    canRender = true;
                }
            }

            // Reaching the cell count ends the run in the same call: the atlas is saved and
            // duration returns to -1 so this method idles.
            if (nextId == xCount * yCount)
            {
                duration = -1f;
                Time.maximumDeltaTime = maximumDeltaTimeBefore;
                Save(completeTexture);
                camera.enabled = false;
            }
            return;
        }
    }

    void Save(Texture2D tex, string name = "")
    {
        // Encode texture into PNG
        var bytes = tex.EncodeToPNG();
        // The saved texture is destroyed, so completeTexture cannot be saved again after a run.
        Destroy(tex);

        string filename = ScreenShotName(name, resWidth, resHeight);
        File.WriteAllBytes(filename, bytes);
    }


    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // The frame is always passed on to the display before any capture.
        Graphics.Blit(source, destination);


        if (!canRender)
        {
            return;
        }
        canRender = false;

        camera.targetTexture = cameraTexture;
        Debug.LogError("Print ID:" + nextId + "Time:" + duration.ToString("0.00") + " to X:" + ((nextId % xCount) * resWidth) + " Y:" + ((nextId / xCount) * resHeight));
        // Cell offset, e.g. nextId 5 with xCount 4 lands at x = 1 * 2550, y = 1 * 3300.
        completeTexture.ReadPixels(new Rect(0, 0, resWidth, resHeight), (nextId % xCount) * resWidth, (nextId / xCount) * resHeight);

        completeTexture.Apply();
        RenderTexture.active = null;
    }

    /// <summary>
    /// Needs completeTexture already allocated, as CreateSpriteSheet does, and an id from 0 to
    /// xCount * yCount - 1 so the cell lands inside it.
    /// </summary>
    public void CaptureScreen(int id)
    {
        RenderTexture tempRenderT = new RenderTexture(resWidth, resHeight, 24);
        camera.targetTexture = tempRenderT;
        RenderTexture.active = tempRenderT;
        // Clears to transparent black so empty areas keep zero alpha.
        GL.Clear(true, true, new Color(0, 0, 0, 0));
        camera.Render();

        Debug.LogError("Print ID:" + id + " to X:" + ((id % xCount) * resWidth) + " Y:" + ((id / xCount) * resHeight));
        completeTexture.ReadPixels(new Rect(0, 0, resWidth, resHeight), (id % xCount) * resWidth, (id / xCount) * resHeight);

        completeTexture.Apply();
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(tempRenderT);
    }




    [ContextMenu("Print Animation Sheet")]
    public void CreateSpriteSheet()
    {
        nextId = -1;
        camera.enabled = true;
        // Matches the camera to one cell's proportions.
        camera.aspect = (float)resWidth / resHeight;
        if (duration < 0)
            maximumDeltaTimeBefore = Time.maximumDeltaTime;
        duration = 0f;


        completeTexture = new Texture2D((xCount * resWidth), (yCount * resHeight), TextureFormat.RGBA32, false);

        // Caps each frame step at one cell's share of printDuration, so the clock cannot outrun
        // nextId, which advances once per frame; e.g. 1 s over 16 cells gives 0.0625 s.
        Time.maximumDeltaTime = printDuration / (xCount * yCount);

        Debug.LogError("Max time " + Time.maximumDeltaTime.ToString("0.00"));
        // Any earlier target texture is destroyed before a new one replaces it.
        if (camera.targetTexture != null)
            Destroy(camera.targetTexture);

        cameraTexture = new RenderTexture(resWidth, resHeight, 24);
        camera.targetTexture = cameraTexture;
    }





    /// <summary>
    /// Print screen shot and save a .png
    /// </summary>
    [ContextMenu("Print Screen")]
    public void PrintScreen()
    {
        PrintScreen(string.Empty);
    }

    /// <summary>
    /// Print screen shot and save a .png
    /// </summary>
    public void PrintScreen(string name)
    {
        RenderTexture tempRenderT = new RenderTexture(resWidth, resHeight, 24);
        camera.targetTexture = tempRenderT;

        Texture2D screenShotPNG = new Texture2D(resWidth, resHeight, TextureFormat.RGBA32, false);

        //Render the image
        RenderTexture.active = tempRenderT;

        camera.Render();
        //Read pixels
        // Copies from the active RenderTexture, which the camera has just rendered into.
        screenShotPNG.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        screenShotPNG.Apply();
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(tempRenderT);

        screenShotPNG.SetPixels(screenShotPNG.GetPixels().SetNonBlackAToVisible());

        screenShotPNG.Apply();

        // Encode texture into PNG
        var bytes = screenShotPNG.EncodeToPNG();
        Destroy(screenShotPNG);

        string filename = ScreenShotName(name, resWidth, resHeight);
        System.IO.File.WriteAllBytes(filename, bytes);
    }
}// class
