/*  SimpleSync 処理クラスが内部で使うプレイヤーのインスタンス用インターフェース
 */
namespace SimpleSync
{
    public interface IPlayer
    {
        /// <summary>
        /// A settable flag that the SimpleSync classes keep on each player instance.
        /// </summary>
        bool TSDisabled { get; set; }
    }
}
