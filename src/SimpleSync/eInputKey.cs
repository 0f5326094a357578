namespace SimpleSync
{
    /// <summary>
    /// Keys of the values a player puts into its input for one tick.
    /// </summary>
    public enum eInputKey : byte
    {
        INPUT_COMMAND = 0,  // 送信コマンドのリスト(文字列)、無い時は0
    }
}
