using UnityEngine;


public class Menu_CubeBase : MonoBehaviour
{
    //ライフサイクル的には
    //1. SetUp
    //2. HisoUFO
    //3. CurrentExec
    //4. UpdateInfo

    //基本HisoUFOの後はCurrentExecまで行うが、CurrentExecの中でフラグ等見て、UpdateInfoまで行かないようにしている場合あり


    //狭間のUFO当たりに移動してきた時に実行（情報を得る時間を含めたい場合に使う）
    public virtual void HisoUFO(Menu_HisoUFO ufo)
    {
    }

    //初回起動時に１回だけ実行される
    public virtual void Setup()
    {
    }

    //CAMERA_HISO_STATE_NONE になった時に実行される
    public virtual void CurrentExec()
    {
    }

    //ついでのように情報の更新を行う
    public virtual void UpdateInfo()
    {
    }
}
