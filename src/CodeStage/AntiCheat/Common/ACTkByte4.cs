namespace CodeStage.AntiCheat.Common
{
	using System;

	/// <summary>
	/// Internal structure to store four bytes for protection.
	/// </summary>
	[Serializable]
	public struct ACTkByte4
	{
		/// <summary>
		/// Byte 1.
		/// </summary>
		public byte b1;
		/// <summary>
		/// Byte 2.
		/// </summary>
		public byte b2;
		/// <summary>
		/// Byte 3.
		/// </summary>
		public byte b3;
		/// <summary>
		/// Byte 4.
		/// </summary>
		public byte b4;
	}
}
