/// <summary>
/// Two orientation choices for UniWebView: portrait or landscape.
/// </summary>
public enum UniWebViewOrientation {
	  Portrait,
	  LandScape
}
