namespace Albevo.AI
{
	using System;
	using UnityEngine;

	/// <summary>
	/// One layout.
	/// 布局
	///
	/// </summary>
	[Flags]
	public enum OneLayout : long
	{
		I00 = 1L << 0,
		I01 = 1L << 1,
		I02 = 1L << 2,
		I03 = 1L << 3,
		/// <summary>
		/// Row 1 starts at bit 7, so each row takes seven bits even where fewer cells are named;
		/// for example, I14 is 7+4 = 11.
		/// </summary>
		I10 = 1L << 7,
		I11 = 1L << 8,
		I12 = 1L << 9,
		I13 = 1L << 10,
		I14 = 1L << 11,
		I20 = 1L << 14,
		I21 = 1L << 15,
		I22 = 1L << 16,
		I23 = 1L << 17,
		I24 = 1L << 18,
		I25 = 1L << 19,
		I30 = 1L << 21,
		I31 = 1L << 22,
		I32 = 1L << 23,
		I33 = 1L << 24,
		I34 = 1L << 25,
		I35 = 1L << 26,
		I36 = 1L << 27,
		I41 = 1L << 29,
		I42 = 1L << 30,
		I43 = 1L << 31,
		I44 = 1L << 32,
		I45 = 1L << 33,
		I46 = 1L << 34,
		I52 = 1L << 37,
		I53 = 1L << 38,
		I54 = 1L << 39,
		I55 = 1L << 40,
		I56 = 1L << 41,
		I63 = 1L << 45,
		I64 = 1L << 46,
		I65 = 1L << 47,
		I66 = 1L << 48,

		/// <summary>
		/// ~0L sets all 64 bits, including bits that no named cell uses.
		/// </summary>
		All = ~0L, // 全部
		Effective = 532060279132047L, // 生效方块
		CanClick = 1940381992704L,

		// 左上凸出
		LeftTopTransfer = 250585300307456L,
		// 右下凸出
		RigthButtomTransfer = 978848829326L,
		// 右上凸出
		RightTopTransfer = 496875772298112L,
		// 左下凸出
		LeftButtomTransfer = 3881841971079L,
		// 左凸出
		LeftTransfer = 248368895346567L,
		// 右凸出
		RightTransfer = 496737790693134L,
		// 左上凹陷
		LeftTopOpposite = 496737790132224L,
		// 右下凹陷
		RigthButtomOpposite = 7579617159L,
		// 右上凹陷
		RightTopOpposite = 248368895066112L,
		// 左下凹陷
		LeftButtomOpposite = 15159234318L,
		// 左凹陷
		LeftOpposite = 3880763985408L,
		// 右凹陷
		RightOpposite = 970190996352L,
	}

	public enum RevolveStyle
	{
		Clockwise, // 顺时针旋转
		Opposite, // 对角交换
		Anticlockwise // 逆时针
	}
}
