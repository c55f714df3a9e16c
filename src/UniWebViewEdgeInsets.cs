using System;
using UnityEngine;

/**
 * The edge insets (margin) for UniWebView.
 */
[Serializable]
public class UniWebViewEdgeInsets {

	/**
	 * Top margin.
	 */
	public int top;

	/**
	 * Left margin.
	 */
	public int left;

	/**
	 * Bottom margin.
	 */
	public int bottom;

	/**
	 * Right margin.
	 */
	public int right;

    /**
	 * <summary>
     * Constructor
	 * </summary>
	 * <param name="aTop">Top margin.</param>
	 * <param name="aLeft">Left margin.</param>
	 * <param name="aBottom">Bottom margin.</param>
	 * <param name="aRight">Right margin.</param>
     */
    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) {
        this.top = aTop;
        this.left = aLeft;
        this.bottom = aBottom; 
        this.right = aRight;
    }

    public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
        return Equals(inset1, inset2);
    }

    public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
        return !Equals(inset1, inset2);
    }

    /// <summary>
    /// Equal insets always hash the same, but the sum also collides across orders: (1,2,3,4) and
    /// (4,3,2,1) both give 10.
    /// </summary>
    public override int GetHashCode() {
        return (top + left + bottom + right).GetHashCode();
    }

    public override bool Equals(object obj) {
        // Exact type match is required, so a subclass instance never equals a base instance.
        if (obj == null || this.GetType() != obj.GetType())
            return false;
        
        UniWebViewEdgeInsets inset = (UniWebViewEdgeInsets)obj;
        return (this.top == inset.top) && (this.left == inset.left) && (this.bottom == inset.bottom) && (this.right == inset.right);
    }
}
