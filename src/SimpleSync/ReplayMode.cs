namespace SimpleSync
{
    /// <summary>
    /// リプレイモードのenumクラス
    /// </summary>
    public enum ReplayMode
    {
        /// <summary>
        /// リプレイなし
        /// </summary>
        NO_REPLAY = 0,

        /// <summary>
        /// リプレイ保存モード
        /// </summary>
        RECORD_REPLAY,

        /// <summary>
        /// リプレイ再生モード
        /// </summary>
        LOAD_REPLAY,
    }
}
