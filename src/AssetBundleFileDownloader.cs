/*
 * Starts a GET whose progress and result the caller polls through www, and FinishTemp then writes
 * the downloaded bytes to a file, so it needs RequestTemp first and a finished request.
 */
using UnityEngine.Networking;

//--------------------------------------------------------------------------------
//	ファイルのダウンロード (完了後に保存先へ書き出す)
//--------------------------------------------------------------------------------
public class AssetBundleFileDownloader
{
	public UnityWebRequest www;

	//	ダウンロード開始 (進行と結果は www で見る)
	public void RequestTemp( string url )
	{
		www = UnityWebRequest.Get( url );
		www.SendWebRequest();
	}

	//	ダウンロードしたデータを path に保存
	public void FinishTemp( string path )
	{
		System.IO.File.WriteAllBytes( path, www.downloadHandler.data );
	}
}
