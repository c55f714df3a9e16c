using UnityEngine;
using System.Runtime.InteropServices;

/**
 * UniWebView Helper.
 * Provide some utility functions for UniWebView
 */
public class UniWebViewHelper  {

	/**
	 * Get current screen height. In Retina screen of iOS devices, this value is the pixel height instead of point height.
	 */
	public static int screenHeight {
		get {
			return Screen.height;
		}
	}

	/**
	 * Get current screen width. In Retina screen of iOS device, this value is the pixel width instead of point width.
	 */
	public static int screenWidth {
		get {
			return Screen.width;
		}
    }

    /**
     * Get current screen scale. In Retina screen of iOS device, this value is greater than 1.
     */
    public static int screenScale {
        get {
            // Always 1, so callers treat screenWidth and screenHeight as final sizes with no extra
            // scaling.
            return 1;
        }
    }

    /**
	 * Get the file protocal string in StreamingAssets folder just like "file:///&lt;path to StreamingAssets&gt;/&lt;inPath&gt;"
	 * <param name="path">The path need to concat to StreamingAssert folder. A normal path is "www/index.html"</param>
	 */
    public static string streamingAssetURLForPath(string path) {
        return "file:///android_asset/" + path;
    }

}
