/*
 * Builds file paths for cached asset data under the app's persistent-data folder and for boot
 * bundles under streaming assets. It maps the running platform to a folder name, and it deletes,
 * renames, checks and measures files on disk. Every cache path starts from GetCachePath, so
 * GetFullPathName and GetTempFileName put their ".bin" files straight into that folder. The two
 * clear methods then delete files from that same folder.
 */
using UnityEngine;
using System.IO;

public class AssetBundleSystemUtility
{
	/// <summary>
	/// アセットの保存されるプラットフォーム名を取得
	/// </summary>
	public static string GetPlatformName()
    {
        return GetPlatformForAssetBundles(Application.platform);
    }

    /// <summary>
    /// キャッシュの保存先パスを取得
    /// </summary>	
    public static string GetCachePath()
    {
        // The trailing slash lets callers append a bare file name directly.
        return Application.persistentDataPath + "/";
    }

    /// <summary>
    /// フルパスを取得
    /// </summary>
    /// <param name="name">名前</param>
    public static string GetFullPathName(string name)
    {
        // Example: "abc" becomes persistentDataPath + "/abc.bin".
        return GetCachePath() + name + ".bin";
    }

    /// <summary>
    /// 起動バンドル名を取得
    /// </summary>
    /// <param name="name">名前</param>
    public static string GetAssetBandleBootName(string name)
    {
        // On an unlisted platform GetPlatformName returns null, which concatenation treats as
        // empty, giving ".../AssetBandle_Boot//name".
        return Application.streamingAssetsPath + "/AssetBandle_Boot/" + GetPlatformName() + "/" + name;
    }

    /// <summary>
    /// テンポラリファイル名を取得
    /// </summary>
    public static string GetTempFileName()
    {
        // The extension is added after the given name, so the result ends in "tw.tmp.bin".
        return GetFullPathName("tw.tmp");
    }

    #region Private Function
    /// <summary>
    /// プラットフォーム名の取得
    /// </summary>
    /// <param name="platform">プラットフォーム情報</param>
    private static string GetPlatformForAssetBundles(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.WebGLPlayer:
                return "WebGL";
            case RuntimePlatform.WindowsPlayer:
                return "Windows";
            case RuntimePlatform.OSXPlayer:
                return "OSX";
        }

        // Any platform not matched above, including the editor platforms, gets null here.
        return null;
    }
    #endregion
    #region Cache

    public static void CacheDataClear_All()
    {
        // キャッシュ削除
        DirectoryInfo di = new DirectoryInfo(AssetBundleSystemUtility.GetCachePath());
        // GetFiles with no search option lists only top-level files, so subfolders and their
        // contents are left in place.
        FileInfo[] files = di.GetFiles();
        foreach (FileInfo fi in files) {
            Debug.Log(fi.FullName);
            File.Delete(fi.FullName);
        }
    }
    public static void CacheDataClear_Filter(string filter)
    {
        // キャッシュ削除
        DirectoryInfo di = new DirectoryInfo(AssetBundleSystemUtility.GetCachePath());
        // The filter is a search pattern such as "*.bin", matched only against files in the
        // top-level folder.
        FileInfo[] files = di.GetFiles(filter);
        foreach (FileInfo fi in files) {
            Debug.Log(fi.FullName);
            File.Delete(fi.FullName);
        }
    }
    #endregion

    #region File
    // ファイル名を変更.
    public static void FileRename(string src, string dist)
    {
        // File.Move throws if the destination file already exists, so callers must remove it
        // first.
        System.IO.File.Move(src, dist);
    }
    // ファイルが存在するか確認.
    public static bool IsFileExists(string fileName)
    {
        return System.IO.File.Exists(fileName);
    }

    // ファイルのサイズ取得.
    public static long GetFileSize(string fileName)
    {
        // A missing file returns 0, the same result as an existing empty file.
        if (IsFileExists(fileName)) {
            System.IO.FileInfo fi;
            fi = new System.IO.FileInfo(fileName);
            return fi.Length;
        }
        return 0;
    }

    #endregion
}
