/*
 * Spawns a result capsule prefab chosen by unit class, optionally stamps a count sprite on it and
 * places it at the origin of a given node. The appear value is stored and written to the
 * Animator's "appear" integer, both in SetAppear when the object is already active and in
 * OnEnable, so it reaches the Animator in either order.
 */
using UnityEngine;

public class Menu_GachaCapsule : MonoBehaviour
{
	private int m_appear;

	/** ガチャ出現メニュー用カプセルを作る */
	public static Menu_GachaCapsule Create(GameObject rootObject, M_UNIT_PARAM unitParam, int totalNum, int apper)
	{
		//レアに応じた番号
		string prefab_name = "capsule01_silver";
		// A null unitParam gives silver. Class 4 or more gives rainbow, 2 to 3 gold and lower
		// silver; e.g. class 3 picks gold.
		if (unitParam != null )
		{
			if (unitParam.m_ClassID >= 4) // トライ以上
			{
				prefab_name = "capsule03_rainbow";
			}
			else if (unitParam.m_ClassID >= 2) // ゴールド以上
			{
				prefab_name = "capsule02_gold"; 
			}
		}
		GameObject obj = AppManager.Resource.Scene_Prefab("event/" + prefab_name);

		// ミキサー割り当て
		PresetAudioOutput.SetAudioMixerGroupChildrens(eAudio.AUDIO_SE, obj);

		// 個数
		if (totalNum > 1)
		{
			// The stamp is only touched when totalNum is above 1; for a single capsule the
			// prefab's own stamp state stays.
			Transform num_stamp = obj.transform.Find("capsule_anim/num_stamp");
			Sprite spr = Menu_GachaResultWindow.GachaBonusSpriteText(totalNum);
			if (spr != null)
			{
				num_stamp.GetComponent<SpriteRenderer>().sprite = spr;
				num_stamp.Find("num_eff").GetComponent<SpriteRenderer>().sprite = spr;
				num_stamp.gameObject.SetActive(true);
			}
			else
			{
				num_stamp.gameObject.SetActive(false);
			}
		}

		Util.SetParentAndLayer(obj, rootObject);

		obj.transform.localPosition = Vector3.zero;
		Menu_GachaCapsule result = obj.GetComponent<Menu_GachaCapsule>();

		result.SetAppear(apper);

		return result;
	}

	/** スプライトをコピー */
	static void SetEffectSprite(Transform node_spr, Transform node_eff,int num)
	{
		// Copies the sprites of children 1 to num from node_spr onto node_eff; child 0 of both is
		// left alone.
		for (int i = 0; i < num; i++)
		{
			node_eff.GetChild(1+i).GetComponent<SpriteRenderer>().sprite = node_spr.GetChild(1 + i).GetComponent<SpriteRenderer>().sprite;
		}
	}
    public void SetKakuteiFrame(bool enable)
    {
        GameObject obj = Util.FindObject(this.gameObject, "frame");
        if(obj != null)
        {
            obj.SetActive(enable);
        }
    }

	private void SetAppear(int appear)
	{
		m_appear = appear;
		if (gameObject.activeInHierarchy == true)
		{
			OnEnable();
		}
		// Any non-zero appear value also turns on the "frame" child.
		if( m_appear != 0 )
		{
			SetKakuteiFrame( true );
		}
	}

	/** アニメパターンで、ループするかどうか調べる */
	public bool IsLoop()
	{
		return GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).loop;
	}

	public void SetOut()
	{
		GetComponent<Animator>().SetBool("out", true);
	}
	
	// -------------------------------------


	// アクティブになったとき
	private void OnEnable()
	{
		GetComponent<Animator>().SetInteger("appear", m_appear);
	}
}
