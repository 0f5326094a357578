namespace SimpleSync
{
    /// <summary>
    /// オブジェクトの状態
    /// </summary>
    public enum ObjectState
    {
        /// <summary>
        /// Because NONE is 0, a default-initialized state reads as NONE, before INIT.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// 初期化した
        /// </summary>
        INIT,

        /// <summary>
        /// 実行中
        /// </summary>
        EXEC,

        /// <summary>
        /// 殺されました
        /// </summary>
        DIE,

        /// <summary>
        /// ターン終了
        /// </summary>
        END,
    }
}
