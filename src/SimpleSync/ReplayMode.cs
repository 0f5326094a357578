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
        /// NO_REPLAY under the name the battle set-up uses.
        /// </summary>
        NONE = NO_REPLAY,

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
