namespace CodeStage.AntiCheat.Common
{
	using System;

	/// <summary>
	/// Internal structure to store sixteen bytes for protection.
	/// </summary>
	[Serializable]
	public struct ACTkByte16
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
		/// <summary>
		/// Byte 5.
		/// </summary>
		public byte b5;
		/// <summary>
		/// Byte 6.
		/// </summary>
		public byte b6;
		/// <summary>
		/// Byte 7.
		/// </summary>
		public byte b7;
		/// <summary>
		/// Byte 8.
		/// </summary>
		public byte b8;
		/// <summary>
		/// Byte 9.
		/// </summary>
		public byte b9;
		/// <summary>
		/// Byte 10.
		/// </summary>
		public byte b10;
		/// <summary>
		/// Byte 11.
		/// </summary>
		public byte b11;
		/// <summary>
		/// Byte 12.
		/// </summary>
		public byte b12;
		/// <summary>
		/// Byte 13.
		/// </summary>
		public byte b13;
		/// <summary>
		/// Byte 14.
		/// </summary>
		public byte b14;
		/// <summary>
		/// Byte 15.
		/// </summary>
		public byte b15;
		/// <summary>
		/// Byte 16.
		/// </summary>
		public byte b16;
}
}
