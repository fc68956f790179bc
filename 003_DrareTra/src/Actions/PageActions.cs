/*
 * Static notification hub for page events: the left panel loading or unloading, the left playback
 * panel loading or unloading, a camera being renamed and a camera being unbound. Each method
 * passes its arguments to the public static delegate of the same name and does nothing when no
 * delegate is attached.
 */
using System;

namespace DrareTra.Actions
{
    public class PageActions
    {
        public static Action NotifyLeftPanelLoadHandler;
        public static Action NotifyLeftPanelUnLoadHandler;
        public static Action NotifyLeftPlayBackLoadHandler;
        public static Action NotifyLeftPlayBackUnLoadHandler;
        /// <summary>
        /// Receives the camera code first and the new name second, in the order ChangeCameraName
        /// passes them.
        /// </summary>
        public static Action<string, string> ChangeCameraNameHandler;
        public static Action<string> UnboundCameraHandler;

        public static void NotifyLeftPanelLoad()
        {
            NotifyLeftPanelLoadHandler?.Invoke();
        }

        public static void NotifyLeftPanelUnLoad()
        {
            NotifyLeftPanelUnLoadHandler?.Invoke();
        }

        public static void NotifyLeftPlayBackLoad()
        {
            NotifyLeftPlayBackLoadHandler?.Invoke();
        }

        public static void NotifyLeftPlayBackUnLoad()
        {
            NotifyLeftPlayBackUnLoadHandler?.Invoke();
        }

        public static void ChangeCameraName(string code, string name)
        {
            ChangeCameraNameHandler?.Invoke(code, name);
        }

        public static void UnboundCamera(string code)
        {
            UnboundCameraHandler?.Invoke(code);
        }
    }
}
