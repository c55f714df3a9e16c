/**
 * The transition direction when Show/Hide a UniWebView
 */
public enum UniWebViewTransitionEdge {
	/**
	 * No transition.
	 */
	None,

	/**
	 * Transition from/to top edge.
	 */
	Top,
	
	/**
	 * Transition from/to left edge.
	 */
	Left,
	
	/**
	 * Transition from/to bottom edge.
	 */
	Bottom,
	
	/**
	 * Transition from/to right edge.
	 */
	Right
}
