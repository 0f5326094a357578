/*
 * Declares a static IOSUtil class with a SetStatusBarEnabled method taking a bool.
 */
using UnityEngine;

namespace NativeUtil {
    public static class IOSUtil {
        public static void SetStatusBarEnabled(bool isEnabled) {
        }
    }
}
