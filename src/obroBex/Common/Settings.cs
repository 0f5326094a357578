namespace obroBex.Common
{
	/// <summary>
	/// 物理演算の定数
	/// </summary>
	public static class Settings
	{
		// 1コンタクトのポイント数（円同士・円と面は1点）
		public const int MaxManifoldPoints = 2;

		// ポリゴンの頂点数上限
		public const int MaxPolygonVertices = 8;

		// 許容するめり込み
		public const float LinearSlop = 0.005f;

		// ポリゴンの外周幅
		public const float PolygonRadius = 2.0f * LinearSlop;

		// 1回の位置補正の上限
		public const float MaxLinearCorrection = 0.2f;

		// 位置補正の割合
		public const float ContactBaumgarte = 0.2f;
	}
}
