namespace SimpleSync
{
    public class SimpleSyncConfig
    {
        /// <summary>
        /// 0 means the size comes from SNAPSHOT_BUFF times MAX_PLAYERS.
        /// </summary>
        public int m_RollbackBufferSize = 0; // 0な場合は DefinedByTheGameDesigner.SNAPSHOT_BUFF * DefinedByTheGameDesigner.MAX_PLAYERS;

        /// <summary>
        /// 【通常利用しない】
        /// 円滑に同期の掛け合いをするためのバッファサイズ
        /// 遅延の許容度を上げるためには大きくする
        /// </summary>
        public int m_SyncBufferSize = 10;

        /// <summary>
        /// 【非推奨】
        /// パニックモードの閾値
        /// パニックモードに入ると、各種処理を簡略化して高速で描画処理を
        /// 進めてしまうようになる
        /// </summary>
        public int m_PanicCountLimit = 1000000;

        /// <summary>
        /// 【通常変更しない】
        /// フレームの時間間隔S
        /// 例えば0.033で秒間30フレーム
        /// </summary>
        public float m_FrameTimeStep = 0.033f;

        /// <summary>
        /// Photonの仕様上NetworkErrorが発生した際に
        /// 通信が切断できない場合の閾値
        /// この回数だけコマンドが再送されたら、通信が切断される
        /// </summary>
        public int m_ResentReliableLimit = 15;

        /// <summary>
        /// 【動作のON/OFFはSessionEventDispatcher::VERIFY_SYSTEM_SW】
        /// チェックサムの送信tick間隔
        /// 画面のオブジェクトを文字列に変換して、その文字列を各クライアントに
        /// 送っているときの送信間隔。数値が小さい分にはクライアントの端末に負荷がかかるためだけれど、その恩恵は受けやすい
        /// </summary>
        public int m_CheckSumTickLimit = 300;
    }
}
