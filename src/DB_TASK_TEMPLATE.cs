/*
 * Master-data loaders share this base: the constructor records the table name as the MODE
 * parameter of a LoadData task, and the load methods read it back as a resource path, pass the
 * text to ResourceJson and mark the task OK, which Load_End reports.
 */
using UnityEngine;

/**
 * マスターデータ読み込みタスク
 */
public class DB_TASK_TEMPLATE : AppServerTask
{
    protected DB_TASK_TEMPLATE(string table_name) : base("LoadData")
    {
        SetParam(AppConfigParam.MODE, table_name);
    }

    // 読み込み完了判定
    public bool Load_End()
    {
        return IsStateOK();
    }

    // リソースのJsonを反映
    protected virtual void ResourceJson(string json)
    {
    }

    // リソースから読み込み
    public bool Load_Resource()
    {
        string path = GetParam()[AppConfigParam.MODE];
        TextAsset asset = AppManager.Resource.LoadTextAsset(path);
        ResourceJson(asset.ToString());
        SetStateOK();
        return true;
    }

    // アセットバンドルから非同期読み込み（無ければリソースから）
    public bool Async_Resource()
    {
        string path = GetParam()[AppConfigParam.MODE];
        // The path splits into bundle and asset name, e.g. Setting/M_CHANCE_CHAR gives bundle
        // setting and asset m_chance_char; the method returns true at once, and completion shows
        // only through Load_End.
        string[] names = path.ToLower().Split('/');
        if (AssetBundleSystem.IsExistsAssetBundle(names[0].ToLower()))
        {
            AssetBundleSystem.LoadAsync_Single<TextAsset>(AssetBundleSystem.eCacheType.None, names[0].ToLower(), names[1], (TextAsset json) =>
            {
                ResourceJson(json.ToString());
                SetStateOK();
            });
        }
        else
        {
            Load_Resource();
        }
        return true;
    }
}
