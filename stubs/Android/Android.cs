// Stand-in for the Java side: the native app's activity (UnityActivity), Unity's UnityPlayer and
// Android's MediaScannerConnection, as the scripts reach them through AndroidJavaClass.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Android
{
    public class UnityActivity
    {
        public static UnityActivity mActivity = new UnityActivity();
        // What the native app sends: set by the host.
        public static string Language, ModelUrl;

        public void loadModel()
        {
            UnityPlayer.UnitySendMessage("DownLoad", "lagChange", Language);
            UnityPlayer.UnitySendMessage("DownLoad", "LoadModel", ModelUrl);
        }

        public void closeUnity()
        {
            Console.WriteLine("native app: closeUnity, back to the app");
            Application.Quit();
        }
    }

    public static class UnityPlayer
    {
        public static object currentActivity = UnityActivity.mActivity;
        public static void UnitySendMessage(string gameObject, string methodName, string message) =>
            GameObject.Find(gameObject).SendMessage(methodName, message);
    }

    public class MediaScannerConnection
    {
        // The phone's gallery.
        public static readonly List<string> Gallery = new List<string>();

        public MediaScannerConnection(object context, object client) { }

        public static void scanFile(object context, string[] paths, string[] mimeTypes, object callback)
        {
            foreach (var path in paths)
                if (File.Exists(path))
                {
                    Gallery.Add(path);
                    Console.WriteLine("media scanner: " + path + " added to the gallery");
                }
        }
    }
}
