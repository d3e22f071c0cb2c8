/*
 * Captures a screenshot named Screenshot.png when the component starts, and builds the path under
 * persistent data storage where it is read back.
 */
using UnityEngine;
using System.IO;

namespace VoxelBusters.NativePlugins.Demo
{
    public class Utility : MonoBehaviour
    {
        private void Start()
        {
            Application.CaptureScreenshot("Screenshot.png");
        }

        public static string GetScreenshotPath()
        {
            return Path.Combine(Application.persistentDataPath, "Screenshot.png");
        }

    }
}
