/*
 * Shows one gacha banner in the list built by Menu_Gacha and plays its removal animation. Setup
 * picks a medium or large banner asset and height from sprite_size, loads it asynchronously and
 * sets the sold-out, new and end-time nodes from the GACHA_DETAIL. CheckUpdateGacha and
 * DeleteUpdateGacha act only when the given detail has the same gacha ID, and Click clears the New
 * mark before handing the banner back to Menu_Gacha.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/** ガチャバナー */
public class Menu_GachaContent : MonoBehaviour
{

	// ------------------------------------------------

	[SerializeField] private Image m_ImageBanner;  // バナー
	[SerializeField] private GameObject m_Node_Time;       // 終了時刻表示ノード
	[SerializeField] private GameObject m_Node_Soldout;       // 販売終了設定ノード
	[SerializeField] private GameObject m_Node_New;       // 「New」表示

	private Menu_Gacha m_MenuGacha;
	private GACHA_DETAIL m_GachaDetail;
	private int m_sprite_size;
	//削除アニメーション終了時呼び出されるデリゲート
	private Action m_DeleteAct;
	// ------------------------------------------------

	public void Setup(Menu_Gacha menuGacha, GACHA_DETAIL gachaDatail, int sprite_size)
	{
		m_MenuGacha = menuGacha;
		m_GachaDetail = gachaDatail;
		m_sprite_size = sprite_size;

		// バナー
		string path = string.Format("gacha_{0:D4}", m_GachaDetail.m_GachaData.m_M_GACHA.m_GachaID);
		// Size 1 gives the medium asset at height 324; any other value gives the large asset at
		// 768. For ID 12 and size 2 the path becomes "gacha_0012_L_XX".
		float sizeY = 324f;
		if (m_sprite_size == 1)
		{
			sizeY = 324f;
			path += "_m_XX";
		}
		else
		{
			sizeY = 768f;
			path += "_L_XX";
		}

		m_ImageBanner.GetComponent<Image_LoadAsync>().Request(AssetBundleSystem.eCacheType.Temp, "product", path);

		Vector2 sizeDelta = m_ImageBanner.rectTransform.sizeDelta;

		// The height goes on both the image and the root, because Menu_Gacha spaces banners by the
		// root's height.
		sizeDelta.y = sizeY;
		m_ImageBanner.rectTransform.sizeDelta = sizeDelta;
		sizeDelta = GetComponent<RectTransform>().sizeDelta;
		sizeDelta.y = sizeY;
		GetComponent<RectTransform>().sizeDelta = sizeDelta;
		// 非表示
		m_Node_Soldout.SetActive( !m_GachaDetail.IsDisp() );

		//未
		m_Node_New.SetActive(m_GachaDetail.IsNew());

		// 終了時間
		if ( string.IsNullOrEmpty(m_GachaDetail.m_GachaData.m_M_GACHA.m_EndDatetime) == true)
		{
			// With no end date the end-time node stays hidden.
			m_Node_Time.SetActive(false);
		}
		else
		{
			m_Node_Time.SetActive(true);

			//残り期間に応じて無期限ｏｒ残り時間表示
			m_Node_Time.transform.Find("text_time").GetComponent<Text>().text = AppDateTime.GetRemainStringPack_FromString("timeCom_Title_Finish", m_GachaDetail.m_GachaData.m_M_GACHA.m_EndDatetime, "timeCom_Finish");

		}
	}

	public bool IsCheckGacha(GACHA_DETAIL gachaDetail)
	{
		if (gachaDetail.m_GachaData.m_M_GACHA.m_GachaID == m_GachaDetail.m_GachaData.m_M_GACHA.m_GachaID)
		{
			return true;
		}
		return false;
	}

	public void CheckUpdateGacha(GACHA_DETAIL gachaDetail)
	{
		if( IsCheckGacha(gachaDetail) )
		{
			m_GachaDetail = gachaDetail;

			m_Node_Soldout.SetActive( !m_GachaDetail.IsDisp() );
			m_Node_New.SetActive(m_GachaDetail.IsNew());
		}
	}

	public void DeleteUpdateGacha(GACHA_DETAIL gachaDetail,Action act)
	{
		if (IsCheckGacha(gachaDetail))
		{
			m_DeleteAct = act;

			AppManager.Instance.StartCoroutine(DeleteAnim());
		}
	}
	private IEnumerator DeleteAnim()
	{
		// The click mask stays pushed until after m_DeleteAct runs and is popped once at the end.
		AppManager.Instance.PushClickMask();

		yield return new WaitForSeconds(0.5f);

		Animator animator = GetComponent<Animator>();
		animator.enabled = true;
		animator.SetInteger("size", m_sprite_size);
		animator.SetBool("delete", true);
		AppManager.Audio.PlaySE(eResSE.SE_SOLDOUT);
		// Polls once per frame until the Animator's "end" bool turns true, and keeps waiting as
		// long as it stays false.
		do
		{
			yield return null;
		} while (animator.GetBool("end") == false);

		yield return new WaitForSeconds(0.2f);

		m_DeleteAct();


		AppManager.Instance.PopClickMask();
	}
	/** クリック処理 */
	public void Click()
	{
		if (m_Node_New.activeSelf)
		{
			m_Node_New.SetActive(false);
		}
		m_MenuGacha.Click_Banner(m_GachaDetail);
	}
}
