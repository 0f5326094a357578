/*
 * Builds and maintains a battle unit's on-screen status. SetupUnitInfo runs once per unit: it
 * creates the status root, HP gauge, level digits, tap mark, role gauges and effects from the
 * unit's parameters, and stores the sizes and references that later per-frame methods reuse.
 * UpdateHpStatus eases the drawn HP bar toward m_HpNow and switches dying colour animations.
 * UpdateHealerGauge and UpdateGaurdGauge run the countdown timer and gauge animations for the
 * local player's healer and guard. StatusTap_Enable shows the tap mark only when tapping is
 * allowed, CheckSubstitution hands damage to a teammate that can take it, and SetLastAttackUnit
 * reports the last attacker by role.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using SimpleSync;
using Firebase.Analytics;


public partial class Battle_StageUnit : SimpleSyncObject
{
		// 「ユニット情報」「タップ判定フラグ」戻り値:なし
		// ユニットを設定
		private void SetupUnitInfo(UNIT_INFO unitInfo, bool _tap_exec_flg)
		{
				//	ステータスルートとステータスルートの親を作る
				m_StatusRoot			= new GameObject();
				// Naming the root after this unit's object keeps every unit's status tree distinct
				// under the shared status node.
				m_StatusRoot.name		= "Status_" + name;
				m_StatusRoot.transform.localScale	= Vector3.one;

				//	ステータスルートの親最前面に置いて子供に色々置いて行く
				Util.SetParentAndLayer	(m_StatusRoot, m_Player.GetScene().GetNode_Status()); 

				// Re-parenting m_Status and zeroing its local position centres it on the new root.
				Util.SetParentAndLayer	(m_Status, m_StatusRoot);
				m_Status.transform.localPosition	= Vector3.zero;
				Vector3 scale = m_Status.transform.localScale;
				// Only x and y take m_StatusKingScale; z is forced to 1, so any earlier z scale is
				// discarded.
				m_Status.transform.localScale		= new Vector3(scale.x * m_StatusKingScale, scale.y * m_StatusKingScale, 1);

				//	HP
				m_StatusHp		= m_Status.transform.Find("hp").gameObject;
				m_StatusHp.SetActive(false);	//	体力は出さない
				// HpMax passes through int, so any fraction is dropped before it becomes m_HpMax
				// (1234.7 would become 1234).
				int iTmp		= (int)unitInfo.HpMax;
				m_HpMax		= (float)iTmp;
				// Now, view and bar all start full, so the first UpdateHpStatus finds no
				// difference and draws a full bar without easing.
				m_HpNow		= m_HpMax;
				m_HpView	= m_HpNow;
				m_HpBar		= m_HpNow;

				//	タップスタート時間
				m_TapStartTime = AppGlobalParam.m_TapStartTime;
				
				//	最低wait時間
		if ( unitInfo.ParamCalc.m_KingUnit != 0) {
			//	キングはいきなりです。
			m_MoveWaitTime = 0.0f;
		} else {
			// Only units that are neither king nor boss keep the parameter's wait time; the boss
			// check below can still zero it.
			m_MoveWaitTime	= unitInfo.ParamCalc.m_MoveWaitTime;
		}
		
		if ( unitInfo.ParamCalc.m_BossUnit != 0) {
			//	ボス出現してます
			m_MoveWaitTime = 0.0f;
		}
		


				//	キャラサイズ
		SetScale( unitInfo.ParamCalc.GetSpriteSize() );
		

				//	スタートSE
		m_StartSETime = AppGlobalParam.m_StartSETime;
		
		//	各種エフェクト
		//	脚への砂塵エフェクト生成
		if ( IsKing() == true ) {
			// Both dust prefabs are parented under the character sprite, so they move and scale
			// with it.
			var efRes			= AppManager.Resource.Scene_Prefab( "battle/kemuri1a_base" );
			efRes.name = "kemuri1a_base";
			Util.SetParentAndLayer	( efRes ,  m_SprChara );

			var efRes2			= AppManager.Resource.Scene_Prefab( "battle/kemuri2a_base" );
			efRes2.name = "kemuri2a_base";
			Util.SetParentAndLayer	( efRes2,  m_SprChara );
		}
		
		//	跳ねるアニメ用
		if ( GetUnitInfo().IsRootUnitID() == true) {
				// The tap aura and ring are created only for a root unit; otherwise m_SprTapChara
				// stays unset and the tap effect component below is skipped.
				m_SprTapCharaBase = AppManager.Resource.Scene_Prefab( "battle/chr_tap_aura_base" );
				m_SprTapCharaBase.name = "chr_tap_aura_base";
				m_SprTapChara			= m_SprTapCharaBase.transform.Find("chr_tap_aura_unit").gameObject;
				Util.SetParentAndLayer	( m_SprTapCharaBase ,  m_SprChara );

			//	タップできる自分チームのユニットにはお洒落を
			var efRes2				= AppManager.Resource.Scene_Prefab( "battle/ring1_add" );
			efRes2.name = "ring1_add";
			Util.SetParentAndLayer	( efRes2 ,  m_SprChara );
		} 
		//	ゲージがついてるのキング、司令塔、守護神以外は拡縮アニメを殺す
		if( IsKing() == false && IsGuard() == false && IsHealer() == false ){
			// Only king, guard and healer keep the scale animation object active.
			m_SprCharaScaleAnim.SetActive(false);
		}

				//	パーツ	かぶる奴を高速化処理
				m_StageUnitAnimI			= m_SprChara.GetComponent<Battle_StageUnitAnim>();
				// These components are cached once so the hot paths do not call GetComponent
				// again.
				m_StageUnitEffectControl2DI	= m_SprChara.GetComponent<StageUnitEffectControl2D>();
				if ( m_SprTapChara != null )
				m_StageUnitTapEffectControl2DI = m_SprTapChara.GetComponent<StageUnitEffectControl2D>();

				//	ユニットの詳細表示
				m_StageUnitAnimI.LoadSprites(unitInfo.ParamCalc, m_Player.IsUnitCharChange(unitInfo));

				//	ユニットの属性ステータス
				m_UnitAttribute = M_COMPATIBILITY_DICT.Instance.GetUnitAttribute( unitInfo.ParamCalc.m_UnitID );


				m_StatusTimer		= m_Status.transform.Find("timer").gameObject;
				//	座標合わせちゃう。
				Vector3 pos		= m_StatusTimer.transform.localPosition;
				// The timer's height is the anim component's body offset minus its head offset,
				// the same value the healer and guard gauges reapply when they start.
				pos.y			= m_StageUnitAnimI.m_Ofs_Body - m_StageUnitAnimI.m_Ofs_Head;
				m_StatusTimer.transform.localPosition = pos;


				//	マークを貼っつけて。
				m_StatusTap		= m_Status.transform.Find("tap").gameObject;
				m_StatusTap_PosY	=  m_StatusTap.transform.localPosition.y;
				
				// m_Feature is one-based here; subtracting 1 and clamping at 0 maps 0 and 1 both
				// to index 0, and 3 to index 2.
				int iTapMark	= (int)m_CurrentUnitParam.m_Feature - 1;

				if ( iTapMark < 0 ) {
					iTapMark = 0;
				}

				m_StatusTap.transform.Find("tap_mark").GetComponent<Image_Change>().ChangeIndex(iTapMark );
					
				// A plain unit with a positive wait shows the countdown timer and starts
				// invisible; kings, guards, healers, bosses and zero-wait units appear at once.
				if ( m_MoveWaitTime > 0.0f 
					&& IsKing() == false 
					&& IsGuard() == false 
					&& IsHealer() == false 
					&& IsBoss() == false 
				    )
				{
					m_StatusTimer.SetActive(true);
					// The timer's playback speed is the inverse of the wait scaled by game speed:
					// a 2 second wait at game speed 2 gives 1.0.
					m_StatusTimer.GetComponent<Animator>().SetFloat("speed_appear", 1.0f / m_MoveWaitTime * SimpleSyncManager.Instance.GetGameSpeed() );

					// 仮非表示
					SetAlpha( 0.0f );
				}
				else {
					//	ゼロ指定の場合はそのまま表示します。
					SetAlpha( 1.0f );
				}

		// Both branches leave the mark's raycast blocking off; only the local player's units get
		// m_TapReactionFlg set.
		if ( m_Player.IsMy() == true) {
			//	タップ反応オン
			m_StatusTap.GetComponent<CanvasGroup>().blocksRaycasts = false;
			m_TapReactionFlg = true;

			// The front team faces 0 degrees and the other team is turned 180 degrees.
			m_StageUnitAnimI.SetRotateFix( IsFrontTeam() == true ? 0 : 180 ); //	向き反転
		} else {
			//	タップ反応オフ
			m_StatusTap.GetComponent<CanvasGroup>().blocksRaycasts = false;
			m_TapReactionFlg = false;

			m_StageUnitAnimI.SetRotateFix( IsFrontTeam() == true ? 0 : 180 ); //	向き反転
		}
		
		//	座標や姿勢を反映させるため、これを呼ぶ。
		m_StageUnitAnimI.Update();

		//	影
		SetupShadow(unitInfo.ParamCalc.m_Size);

		//	プレイヤー操作のユニットのみタップ判定を行う
		m_TapExecFlg = _tap_exec_flg;
		// A unit that may not be tapped starts deselected.
		if( m_TapExecFlg == false ){
			SetSelect( false );
		}
		
		
		//	守護神
		Sprite	spr		= m_SprChara.GetComponent<SpriteRenderer>().sprite;
		// The HP gauge image follows the owner's team colour index.
		m_HpGauge.GetComponent<Image_Change>().ChangeIndex( m_Player.GetTeamColorIndex() );
		if ( IsHealer() == true) {
			if( m_Player.IsMy() == true) {
				// Only the local player's healer gets the healer gauge whose bar UpdateHealerGauge
				// drives; an opposing healer gets the enemy gauge instead.
				m_StatusHealerGuage	= AppManager.Resource.Scene_Prefab( "battle/gauge_heal" );
				Util.SetParentAndLayer	( m_StatusHealerGuage, gameObject );
				m_SprStatusHealerBar	= m_StatusHealerGuage.transform.Find("gauge_bar").gameObject;
				m_SprStatusHealerBar.GetComponent<Sprite_Change>().ChangeIndex( 0 );
			} else {
				m_StatusEnemyGuage	= AppManager.Resource.Scene_Prefab( "battle/gauge_enemy" );
				Util.SetParentAndLayer	( m_StatusEnemyGuage, gameObject );
			}
		}

		//	司令塔
		if ( IsGuard() == true) {
			if( m_Player.IsMy() == true) {
				// Same split for the guard: the local player's guard gets the bar that
				// UpdateGaurdGauge drives.
				m_StatusGuardGuage	= AppManager.Resource.Scene_Prefab( "battle/gauge_guard" );
				Util.SetParentAndLayer	( m_StatusGuardGuage, gameObject );
				m_SprStatusGuardBar	= m_StatusGuardGuage.transform.Find("gauge_bar").gameObject;
				m_SprStatusGuardBar.GetComponent<Sprite_Change>().ChangeIndex( 0 );
			} else {
				m_StatusEnemyGuage	= AppManager.Resource.Scene_Prefab( "battle/gauge_enemy" );
				Util.SetParentAndLayer	( m_StatusEnemyGuage, gameObject );
			}
		}
		
		//	ゲージがついてる奴は影を出す
		if ( IsKing() == true || IsGuard() == true || IsHealer() == true ) {
			// SetupShadow above already matched the shadow's alpha to the unit's current alpha, so
			// a unit hidden by SetAlpha(0) keeps an invisible shadow.
			m_SprShadow.SetActive(true);
		}
		
		//	ゲージ関係
		GameObject gg = m_Level.transform.Find("level_bg").gameObject;
		//	一旦殺しておく
		m_Level.SetActive(false);
		// Role units use background indices offset by 2 from the team colour index; for example
		// team index 1 gives 3 for a king and 1 for a plain unit.
		if( IsKing() == true || IsHealer() == true || IsGuard() == true ){
			gg.GetComponent<Image_Change>().ChangeIndex( 2 + m_Player.GetTeamColorIndex() );  
		} else {
			gg.GetComponent<Image_Change>().ChangeIndex( m_Player.GetTeamColorIndex() );  
		}
		// The level background doubles as the wait bar and starts empty.
		m_SprUnitWaitBar = gg.gameObject;
		m_SprUnitWaitBar.GetComponent<UnityEngine.UI.Image>().fillAmount = 0;

		//	レベル
		GameObject imageLv	= m_Level.transform.Find("LV_offset").gameObject;
		GameObject goLv		= imageLv.transform.Find("LV").gameObject;
		// The class ID is one-based; enemy units add 5, so class 2 gives index 1 for the player
		// and 6 for an enemy.
		int	iTmpIndex = GetUnitParamCalc().m_ClassID - 1;

		if ( m_Player.IsMy() != true ) {
		//	敵キャラは参照先を5プラスする
			iTmpIndex += 5;
		}
		goLv.GetComponent<Image_Change>().ChangeIndex( iTmpIndex );

		//	数値
		GameObject objLvNum	= m_Level.transform.Find("level_num").gameObject;
		
		//	名前
		m_Level.transform.Find("name").GetComponent<Text>().text = GetUnitName(); 

		// The name colour changes only for IDs 1 and 2 in free or friend multiplayer or tag
		// matches: light blue for the local player, orange for others.
		if( m_UnitInfo.ID == 1 || m_UnitInfo.ID == 2 )
		{
			// フレンドマルチ ※自分のキングの名前を水色に
			if( AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FREE_MULTI ||
				AppManager.GameData.GetBattleRoom().m_BattleType == eBattleType.FRIEND_MULTI ||
			    m_SceneBattleInstance.m_TagMatchBattle == true)
			{
				if( m_Player.GetPlayerNo() == m_SceneBattleInstance.GetPlayerNo() )
				{
					m_Level.transform.Find("name").GetComponent<Text>().color = new Color32(157,255,224,255);
				}
				else
				{
					m_Level.transform.Find("name").GetComponent<Text>().color = new Color32(236,146,10,255);
				}
			}
		}

		GameObject goLv01	= objLvNum.transform.Find("01").gameObject;
		GameObject goLv10	= objLvNum.transform.Find("10").gameObject;

		GameObject imageGaugeLv = m_GaugeLevel.transform.Find("LV_offset").gameObject;
		GameObject goGaugeLv = imageGaugeLv.transform.Find("LV").gameObject;
		goGaugeLv.GetComponent<Image_Change>().ChangeIndex(iTmpIndex);

		GameObject goGaugeLv01	= m_GaugeLevel.transform.Find("01").gameObject;
		GameObject goGaugeLv10	= m_GaugeLevel.transform.Find("10").gameObject;

		int iLevel = unitInfo.Level;
		// The level splits into ones and tens digits: level 57 gives {7, 5}, and level 7 gives {7,
		// 0}.
		int[] seachd = new int[]{iLevel % 10, (iLevel / 10) % 10};

		// 百の位（100以上なら）
		if( iLevel >= 100 )
		{
			// At 100 or above both digit slots take index 11, and the level widgets are hidden
			// further down.
			seachd[0] = 11;
			seachd[1] = 11;
		}

		// 一の位
		if( m_Player.IsMy() )
		{
			// Player and enemy units draw digits from different atlases; the ones digit is always
			// set on both the level and gauge displays.
			AppManager.Resource.SetResAtlasSpr(goLv01, eAtlas.NUMBER_LV, seachd[0]);
			AppManager.Resource.SetResAtlasSpr(goGaugeLv01, eAtlas.NUMBER_LV, seachd[0]);
		}
		else
		{
			AppManager.Resource.SetResAtlasSpr(goLv01, eAtlas.NUMBER_LV_ENEMY, seachd[0]);
			AppManager.Resource.SetResAtlasSpr(goGaugeLv01, eAtlas.NUMBER_LV_ENEMY, seachd[0]);
		}

		// 十の位（99以下なら）
		if( seachd[1] > 0 )
		{
			if( m_Player.IsMy() )
			{
				AppManager.Resource.SetResAtlasSpr(goLv10, eAtlas.NUMBER_LV, seachd[1]);
			}
			else
			{
				AppManager.Resource.SetResAtlasSpr(goLv10, eAtlas.NUMBER_LV_ENEMY, seachd[1]);
			}
			// A non-zero tens digit is shown, and the number and LV label are spread apart by
			// their own widths to make room for it.
			goLv10.SetActive(true);

			// LVを1個右へ
			pos = objLvNum.transform.localPosition;
			pos.x += objLvNum.GetComponent<RectTransform>().sizeDelta.x;
			objLvNum.transform.localPosition = pos;
			pos = imageLv.transform.localPosition;
			pos.x -= imageLv.GetComponent<RectTransform>().sizeDelta.x;
			imageLv.transform.localPosition = pos;

			if( m_Player.IsMy() )
			{
				AppManager.Resource.SetResAtlasSpr(goGaugeLv10, eAtlas.NUMBER_LV, seachd[1]);
			}
			else
			{
				AppManager.Resource.SetResAtlasSpr(goGaugeLv10, eAtlas.NUMBER_LV_ENEMY, seachd[1]);
			}
			goGaugeLv10.SetActive(true);

			// LVを左へ
			pos = imageGaugeLv.transform.localPosition;
			pos.x -= imageGaugeLv.GetComponent<RectTransform>().sizeDelta.x;
			imageGaugeLv.transform.localPosition = pos;
		}
		else
		{
			// A zero tens digit is hidden rather than drawn as a leading zero.
			goLv10.SetActive(false);
			goGaugeLv10.SetActive(false);
		}

		// 上下を隠す
		if( iLevel >= 100 )
		{
			// For 100 and above the label, digits and gauge level are all hidden, so the shifted
			// positions above never appear.
			imageLv.SetActive(false);
			objLvNum.SetActive(false);
			m_GaugeLevel.SetActive(false);
		}

		//	HPの目盛りを表示
		int iSize = (int)unitInfo.HpMax;

		int iDispCount	= 100;
		int iMax		= 100000;
		int iDispSize	= iDispCount;
		float iRate2	= 30.0f;
		float fOfs		= 15.0f;
		float fAdd		= 0.0f;
		float fScale	= 1.0f;
		
		// The HP number shifts left by half of 11 plus 9 per digit: 2500 has 4 digits, giving 47
		// and a 23.5 shift.
		float fOfsHp	= 11 + ( ( 9 * iSize.ToString().Length ) );
		Vector3 tmp = m_HpNum.transform.localPosition;
		tmp.x -= fOfsHp / 2;
		m_HpNum.transform.localPosition = tmp;
		
		// The gauge widens with HP magnitude. Each full decade above 100 adds 30 width and 0.1
		// height scale, and the last partial decade adds a share of 30. For HpMax 2500: the 100
		// decade is full (fAdd 30, scale 1.1), then 1500/9000 of the next adds 5, so fAdd is 35.
		// The loop stops once the decade reaches 100000.
		if (  iSize > iDispSize ) {
			do {
				if ( iSize < iDispSize * 10 ) {
					
					if ( iSize > iDispSize ) {
						float fA = (float)iSize - (float)iDispSize;
						float fB = (float)(iDispSize * 10) - (float)iDispSize;
						float fC = fA / fB;
						fAdd += iRate2 * fC;
					}
					
					break;
				} else {
					fScale += 0.1f;
					iDispSize *= 10;
					fAdd += iRate2;
				}


			} while ( iDispSize < iMax	);

					
		}

		GameObject hpBack = m_StatusHp.transform.Find("hp_bg").gameObject;
		GameObject hpMask = hpBack.transform.Find("hp_mask").gameObject;
		// The gauge is the mask's first child and the effect its second, so the prefab's child
		// order must stay that way.
		GameObject hpGauge = hpMask.transform.GetChild(0).gameObject;
		GameObject hpEffect = hpMask.transform.GetChild(1).gameObject;

		Vector2 offset = hpMask.GetComponent<RectTransform>().sizeDelta;	// backとmaskの差分を取得
		float hpMaskWidth	= 0.0f;
		// Back and gauge widths are taken relative to the mask's width, so each keeps its original
		// margin around the mask once the mask is resized from zero.
		float hpBackWidth	= hpBack.GetComponent<RectTransform>().sizeDelta.x - offset.x;
		float hpGaugeWidth	= hpGauge.GetComponent<RectTransform>().sizeDelta.x - offset.x;

		Vector2 sizeBk		= hpBack.GetComponent<RectTransform>().sizeDelta;
		sizeBk.x			= hpBackWidth + fOfs + fAdd;
		sizeBk.y			= sizeBk.y * fScale;
		hpBack.GetComponent<RectTransform>().sizeDelta	= sizeBk;

		sizeBk				= hpMask.GetComponent<RectTransform>().sizeDelta;
		// The mask's new width is just the base 15 plus fAdd, 50 for the 2500 example; back and
		// gauge grow by the same amount.
		sizeBk.x			= hpMaskWidth + fOfs + fAdd;
		sizeBk.y			= sizeBk.y * fScale;
		hpMask.GetComponent<RectTransform>().sizeDelta	= sizeBk ;

		sizeBk				= hpGauge.GetComponent<RectTransform>().sizeDelta;
		sizeBk.x			= hpGaugeWidth + fOfs + fAdd;
		sizeBk.y			= sizeBk.y * fScale;
		hpGauge.GetComponent<RectTransform>().sizeDelta	= sizeBk ;

		// The effect copies the gauge's final size.
		hpEffect.GetComponent<RectTransform>().sizeDelta	= sizeBk ;

		// m_HpSize is the full-HP mask size that UpdateHpStatus scales by the HP ratio.
		m_HpSize	= hpMask.GetComponent<RectTransform>().sizeDelta;
		m_HpMask	= hpMask;
		
		// This needs m_HpMask and m_HpSize set just above; it writes the initial full bar and
		// number text.
		UpdateHpStatus();
		// The number text is still updated each time HP changes, but stays hidden.
		m_HpNum.SetActive(false); 	//スペースがないので殺す
		m_HpNum.GetComponent<Font_Change>().ChangeIndex( m_Player.GetTeamColorIndex() );


		//	座標・衝突判定など
		SetPhysicsObject(unitInfo.ParamCalc, false, MoveType.GROUND, true);

		//	スキルユニットは非表示
		if( IsSkillUnit() == true )
		{
			// Skill units keep their object but hide every child and the separate status root.
			SetActive_ChildAll( false );

			m_StatusRoot.SetActive(false);
		}
	}

	private void StatusTap_Update()
	{
		// Reapplies the mark's current visibility, so the replay and tap-flag checks and the
		// height offset are refreshed.
		StatusTap_Enable(m_StatusTap.GetActive());
	}

	public void SetTapExecFlg(bool _flg)
	{
		// Later calls to StatusTap_Enable read this flag; SetupUnitInfo sets it first from its
		// argument.
		m_TapExecFlg = _flg;
	}

	private void StatusTap_Enable(bool enable)
	{
		//	リプレイならタップ無効
		if ( enable == true ) {
			if ( m_TapExecFlg == false ||
			     AppGlobalParam.m_ReplayMode == ReplayMode.LOAD_REPLAY )	// リプレイ中は常にfalse
			{
				// Only enabling is refused here; a disable request always goes through and hides
				// the mark.
				return;
			}
		}

		m_StatusTap.SetActive(enable);

		//	通常、ジャンプタップなど、キャラ別にタップ表示位置を変えたりする。

		if (enable == true) {
			Vector3 pos	= m_StatusTap.transform.localPosition;

			// The height resets to the value stored during setup so repeated enables do not stack
			// the offset.
			pos.y = m_StatusTap_PosY;
			
			//	ハートも残る。
			if( m_StatusHp.GetActive() == true || m_StatusHp.GetActive() == true )
			{
				// While the HP display is active the mark is raised by 1 percent of the HP size's
				// height plus 0.02; a height of 10 gives 0.12.
				pos.y += (m_HpSize.y * 0.01f + 0.02f);
			}

			m_StatusTap.transform.localPosition	= pos;
		}
	}

	public Vector2 GetStatusTapIconPos()
	{
		// The icon starts at the head's view position and includes the tap mark's current local
		// height, so it follows the raise applied in StatusTap_Enable.
		Vector2 pos = GetViewPosHead();
		
		pos.y += _a;
		pos.y += m_StatusTap.transform.localPosition.y;
		return pos;
	}
	public void AttackAnimCancel()
	{
		// Clears the attack state on the cached anim component.
		m_StageUnitAnimI.SetAttack( false ,0);
	}

	//	サイズ変更
	private void SetScale(float scale)
	{
		// Height is additionally multiplied by the scene's ScaleLookingDown, and the scale
		// animation child is reset to 1.
		m_SprCharaSize.transform.localScale		= new Vector3 ( scale, scale  * m_SceneBattleInstance.ScaleLookingDown,  1);
		m_SprCharaScaleAnim.transform.localScale		= new Vector3 ( 1.0f, 1.0f,  1);
	}

	//	影を調整
	private void SetupShadow(float scale)
	{
		// 新規キャラの場合はソルジャーの素材を参照
		M_UNIT_ANIM tmpUnitAnim = m_StageUnitAnimI.GetUnitAnim();
		// The shadow size is the anim data's shadow scale times the unit's size parameter.
		m_SprShadow.transform.localScale = new Vector3( tmpUnitAnim.m_ShadowScale.x * scale, tmpUnitAnim.m_ShadowScale.y * scale, 1);


		Color col   = m_SprShadow.GetComponent<SpriteRenderer>().color;

		// The stored shadow alpha is 0 to 255; dividing gives the base used by SetAlpha, for
		// example 128 gives about 0.5.
		m_ShadowAlphaBase = tmpUnitAnim.m_ShadowAlpha / 255.0f;
		
		//	unitのa値を基にする。（デバッグユニットのフェードを正しく見る）
		Color unit_col   = m_SprChara.GetComponent<SpriteRenderer>().color;
		// The shadow's alpha is the base times the unit sprite's current alpha, so a unit already
		// hidden by SetAlpha keeps an invisible shadow.
		col.a = m_ShadowAlphaBase * unit_col.a;
		
		m_SprShadow.GetComponent<SpriteRenderer>().color = col;
	}

	//	ユニットと影のアルファを合わせる。
	private void SetAlpha( float alpha )
	{
		// Sets the unit sprite's alpha and then keeps the shadow at the base fraction of that same
		// alpha.
		var col		= m_SprChara.GetComponent<SpriteRenderer>().color;
		col.a		= alpha;
		m_SprChara.GetComponent<SpriteRenderer>().color = col;
		
		Color col1	= m_SprShadow.GetComponent<SpriteRenderer>().color;
		col1.a		= m_ShadowAlphaBase * col.a;
		m_SprShadow.GetComponent<SpriteRenderer>().color = col1;
	}

	//	HP残量
	public int GetHpRemain() {
		// Rounding up means any positive bar still counts as 1 HP, so 0.3 reports 1 and only 0 or
		// below reports 0.
		int hpRemain = (int)Mathf.Ceil(m_HpBar);
		//	マイナスは0にする
		if ( hpRemain < 0 ) {
							hpRemain = 0;
		}

		return hpRemain;
	}

	private void UpdateHpStatus()
	{

		float newhp = m_HpNow;

		// m_HpBar moves toward m_HpNow by at most one step per call, so the bar slides instead of
		// jumping.
		if ( m_HpBar != newhp )
		{
			float diff = newhp - m_HpBar;
			// This is the fixed step relative to 0.1 seconds; for example a step of 0.02 gives
			// 0.2.
			float fixedDelta_time_TmpAdd = m_AppManagerInstance.FixedDeltaTime / 0.1f;

			// last low hp and new alive hp
			if( m_HpNow == 0 && Mathf.Abs(fixedDelta_time_TmpAdd) * 3 < Mathf.Abs(diff) ) {
				// When HP has reached 0 and the gap exceeds three such steps, the bar jumps to
				// within that distance of zero: with 0.2 and a gap of 100, the step is 99.4 and
				// 0.6 remains.
				fixedDelta_time_TmpAdd = Mathf.Abs(diff) - (Mathf.Abs(fixedDelta_time_TmpAdd) * 3);
			} else {
				// Otherwise each step is the HP for one unit of gauge width: HpMax 1000 over width
				// 50 moves 20 HP per call.
				fixedDelta_time_TmpAdd = m_HpMax / m_HpSize.x;
			}
			
			diff = Mathf.Clamp( diff, -fixedDelta_time_TmpAdd, fixedDelta_time_TmpAdd );
			m_HpBar = m_HpBar + diff;
		}


			int hpRemain		= GetHpRemain();

			// The mask width scales with the drawn bar, not with m_HpNow, so the bar animates
			// while the dying checks below react at once.
			float rateHp		= m_HpBar / m_HpMax;
			
			Vector2 size		= m_HpSize;
			size.x				*= rateHp;
			
			if ( hpRemain > 0 ) {
				//	0以外は最低サイズに
				const float hpMinWidth = 1.8f;
				// Any surviving unit keeps at least 1.8 width so a nearly empty bar stays visible.
				if ( size.x < hpMinWidth ) {
						size.x = hpMinWidth;
				}
			}

			m_HpMask.GetComponent<RectTransform>().sizeDelta	= size;

			// show hp
			if (m_OldHPRemain != hpRemain)
			{
				// The text is rewritten only when the rounded value changes.
				m_HpNum.GetComponent<Text>().text = ":" + hpRemain.ToString();
			}

			m_OldHPRemain = hpRemain;

			//-----------------------------------------
			//	キング専用
			if ( IsKing()  ) {
				// Below half HP the king gets the first dying colour animation and below a quarter
				// the second; at half or above this code sets none.
				float rate = ( newhp / m_HpMax);
				if ( rate < 0.25f ) {
					SetColorAnim( ColorAnim.DYING_KING2 );
				} else if ( rate < 0.5f ) {
					SetColorAnim( ColorAnim.DYING_KING1 );
				}
			}
			
			if( IsGuard() == true || IsHealer() == true ){
				// Guards and healers use the same thresholds with their own colour animations.
				float	this_hpRatio			= ( newhp  / m_HpMax );

				if ( this_hpRatio < 0.25f ) {
					SetColorAnim( ColorAnim.DYING_GUARD2 );
				} else if ( this_hpRatio < 0.5f ) {
					SetColorAnim( ColorAnim.DYING_GUARD1 );
				}
			}
	}

	private void UpdateHealerGauge(){
		//	スキルタップ直後の処理待ち状態時間減らす
		if(HealerTapWaitTime > 0 ){
			// The post-tap wait counts down by the fixed step and stops at 0.
			HealerTapWaitTime -= m_AppManagerInstance.FixedDeltaTime;
			if(HealerTapWaitTime < 0){
				HealerTapWaitTime = 0;
			}
		}
		
		//	実行中のゲージ表示
		if( IsHealer() == true && m_Player.IsMy() == true ){
			// The gauge runs only while m_HealerExecTime is positive; that value is set outside
			// this method.
			if( m_HealerExecTime > 0 ){
				m_HealerExecTime -= m_AppManagerInstance.FixedDeltaTime;
				
				GameObject limit_0 = m_SprStatusHealerBar.transform.Find("limit_0").gameObject;
				GameObject limit_1 = m_SprStatusHealerBar.transform.Find("limit_1").gameObject;
				GameObject limit_2 = m_SprStatusHealerBar.transform.Find("limit_2").gameObject;

				GameObject addAnimBlack = limit_0.transform.Find("aura_add").gameObject;
				GameObject addAnimSilver = limit_1.transform.Find("aura_add").gameObject;
				GameObject addAnimGold = limit_2.transform.Find("aura_add").gameObject;


				float value	= m_HealerExecTime / AppGlobalParam.m_HealerExecTime;
				// m_HealerExecInitFlg marks the first tick of a run: the timer is positioned and
				// shown, and its speed uses m_HealerExecFirstTime the first time and the global
				// exec time after that.
				if(m_HealerExecInitFlg == true){
					//	速度調整頑張ります。 1秒当たりの回転数
					//	待機時間から更新が必要
					Vector3 pos				= m_StatusTimer.transform.localPosition;
					pos.y					= m_StageUnitAnimI.m_Ofs_Body - m_StageUnitAnimI.m_Ofs_Head;
					m_StatusTimer.transform.localPosition = pos;

					m_StatusTimer.SetActive(true);
					if(m_HealerExecFirstInitFlg == true){
						m_StatusTimer.GetComponent<Animator>().SetFloat("speed_appear", 1.0f / m_HealerExecFirstTime * SimpleSyncManager.Instance.GetGameSpeed() );
					} else {
						m_StatusTimer.GetComponent<Animator>().SetFloat("speed_appear", 1.0f / AppGlobalParam.m_HealerExecTime * SimpleSyncManager.Instance.GetGameSpeed() );
					}
					m_HealerExecFirstInitFlg= false;

					if(m_SprStatusHealerBar != null){
						m_SprStatusHealerBar.GetComponent<Animator>().SetBool("used", true);
					}
					if(addAnimBlack != null){
						addAnimBlack.GetComponent<Animator>().SetBool("start", true);
					}
					if(addAnimSilver != null){
						addAnimSilver.GetComponent<Animator>().SetBool("start", true);
					}
					if(addAnimGold != null){
						addAnimGold.GetComponent<Animator>().SetBool("start", true);
					}
					
					// Clearing the flag keeps the start animations from firing again until the run
					// ends.
					m_HealerExecInitFlg = false;
				}
				// A run can start and end in the same call if one step takes the time to 0 or
				// below.
				if(m_HealerExecTime <= 0){
					if(IsMyUnit( this ))
						PlaySE( "SE_BT_hgready" );

					m_StatusTimer.SetActive(false);

					m_HealerExecTime = 0.0f; //念のためゼロを指定しておく
					if(m_SprStatusHealerBar != null)
						m_SprStatusHealerBar.GetComponent<Animator>().SetBool("used", false);
					if(addAnimBlack != null)
						addAnimBlack.GetComponent<Animator>().SetBool("end", true);
					if(addAnimSilver != null)
						addAnimSilver.GetComponent<Animator>().SetBool("end", true);
					if(addAnimGold != null)
						addAnimGold.GetComponent<Animator>().SetBool("end", true);

					// Setting the flag again lets the next run redo the start sequence.
					m_HealerExecInitFlg = true;
				}
			}
		}
	}

	private void UpdateGaurdGauge(){
		//	実行中のゲージ表示
		if( IsGuard() == true && m_Player.IsMy() == true ){
			if( m_GuardExecTime > 0 ){
				// Mirrors UpdateHealerGauge using the guard's time, first-time value, flags and
				// bar.
				m_GuardExecTime -= m_AppManagerInstance.FixedDeltaTime;
				
				GameObject limit_0 = m_SprStatusGuardBar.transform.Find("limit_0").gameObject;
				GameObject limit_1 = m_SprStatusGuardBar.transform.Find("limit_1").gameObject;
				GameObject limit_2 = m_SprStatusGuardBar.transform.Find("limit_2").gameObject;

				GameObject addAnimBlack = limit_0.transform.Find("aura_add").gameObject;
				GameObject addAnimSilver = limit_1.transform.Find("aura_add").gameObject;
				GameObject addAnimGold = limit_2.transform.Find("aura_add").gameObject;

				
				float value	= m_GuardExecTime / AppGlobalParam.m_GuardExecTime;
				if(m_GuardExecInitFlg == true){
					//	速度調整頑張ります。 1秒当たりの回転数
					//	待機時間から更新が必要
					Vector3 pos				= m_StatusTimer.transform.localPosition;
					pos.y					= m_StageUnitAnimI.m_Ofs_Body - m_StageUnitAnimI.m_Ofs_Head;
					m_StatusTimer.transform.localPosition = pos;

					m_StatusTimer.SetActive(true);
					if(m_GuardExecFirstInitFlg == true){
						// The timer speed is the inverse of the guard's first or global exec time,
						// scaled by game speed.
						m_StatusTimer.GetComponent<Animator>().SetFloat("speed_appear", 1.0f / m_GuardExecFirstTime * SimpleSyncManager.Instance.GetGameSpeed());
					} else {
						m_StatusTimer.GetComponent<Animator>().SetFloat("speed_appear", 1.0f / AppGlobalParam.m_GuardExecTime * SimpleSyncManager.Instance.GetGameSpeed());
					}
					m_GuardExecFirstInitFlg= false;

					if(m_SprStatusGuardBar != null){
						m_SprStatusGuardBar.GetComponent<Animator>().SetBool("used", true);
					}
					if(addAnimBlack != null){
						addAnimBlack.GetComponent<Animator>().SetBool("start", true);
					}
					if(addAnimSilver != null){
						addAnimSilver.GetComponent<Animator>().SetBool("start", true);
					}
					if(addAnimGold != null){
						addAnimGold.GetComponent<Animator>().SetBool("start", true);
					}
					
					m_GuardExecInitFlg = false;
				}
				// At the end the sound plays for the local unit, the timer hides and the end
				// animations fire.
				if(m_GuardExecTime <= 0){
				if(IsMyUnit( this ))
					PlaySE( "SE_BT_hgready" );

					m_StatusTimer.SetActive(false);

					m_GuardExecTime = 0.0f; //念のためゼロを指定しておく
					if(m_SprStatusGuardBar != null)
						m_SprStatusGuardBar.GetComponent<Animator>().SetBool("used", false);
					if(addAnimBlack != null)
						addAnimBlack.GetComponent<Animator>().SetBool("end", true);
					if(addAnimSilver != null)
						addAnimSilver.GetComponent<Animator>().SetBool("end", true);
					if(addAnimGold != null)
						addAnimGold.GetComponent<Animator>().SetBool("end", true);
					
					m_GuardExecInitFlg = true;
				}
			}
		}
	}

	//	身代わり判定
	private bool CheckSubstitution(float damage, bool _message_view_flag, bool _suicide_flag, bool _up_flag, bool _flush_flag, bool _wake_flag)
	{
		// Searches this unit's own team for a teammate that takes the hit; the first match in list
		// order wins.
		List<Battle_StageUnit> checkList = m_Player.GetMyTeam().GetBattleUnitList();
		
		for( int i = 0; i < checkList.Count; i++)
		{
			Battle_StageUnit checkUnit = checkList[i];
			
			if( checkUnit == this )
				continue;
			
			// A teammate qualifies when its distance, minus its collision size, is under its range
			// times the grid size: second-attack range for substitution-type units, tap-skill
			// range for units in substitution state.
			if( checkUnit.m_CurrentUnitParam.m_SecondAttackType == SecondAttackType.EF_SECOND_ATTACK_SUBSTITUTION )
			{
				// お助け者の範囲内にいる場合
				if( Util.CalcVec2Length( checkUnit.GetPosition(), GetPosition() ) - checkUnit.m_CurrentUnitParam.m_HitCollisionSize
				   < checkUnit.m_CurrentUnitParam.m_SecondAttackRange * m_AppManagerInstance.OneGridSize )
				{
					// The damage is sent only from the side that owns the unit, against the CPU,
					// in unit debug mode or after the opponent times out; it is truncated to int,
					// so 12.9 sends 12.
					if( IsMyUnit( this ) || m_Player.GetPlayerType() == eGameMode.CPU || m_AppManagerInstance.isUnitDebugMode ||
					   SimpleSyncManager.Instance.IsOpponentTimeOut() )
					{
						// ダメージの送信 [※装飾系ヒットが起きているためこの場で反映]
						m_Player.SyncForceDamage(m_Player.GetPlayerNo(), checkUnit.m_UniqNo, (int)damage,
						                                                             _message_view_flag, _suicide_flag, _up_flag, _flush_flag, _wake_flag,
						                                                             
						                                                             m_Player.GetPlayerNo(), checkUnit.m_UniqNo );
					}
					
					// True is returned even when this side sends nothing, so the caller drops the
					// hit on every client.
					return true;
				}
			}
			if( checkUnit.IsSubstitution() )
			{
				// お助け者の範囲内にいる場合
				if( Util.CalcVec2Length( checkUnit.GetPosition(), GetPosition() ) - checkUnit.m_CurrentUnitParam.m_HitCollisionSize
				   < checkUnit.m_CurrentUnitParam.m_TapSkillRange * m_AppManagerInstance.OneGridSize )
				{
					if( IsMyUnit( this ) || m_Player.GetPlayerType() == eGameMode.CPU || m_AppManagerInstance.isUnitDebugMode ||
					   SimpleSyncManager.Instance.IsOpponentTimeOut() )
					{
						// ダメージの送信 [※装飾系ヒットが起きているためこの場で反映]
						m_Player.SyncForceDamage(m_Player.GetPlayerNo(), checkUnit.m_UniqNo, (int)damage,
						                                                             _message_view_flag, _suicide_flag, _up_flag, _flush_flag, _wake_flag,
						                                                             
						                                                             m_Player.GetPlayerNo(), checkUnit.m_UniqNo );
					}
					
					return true;
				}
			}
		}
		
		// No teammate in range: the caller applies the damage to this unit.
		return false;
	}
	
	// 自害用(キングが死んだケース用)
	public void SelfDelete()
	{
		// Asks the owning player to remove this unit through the sync path, passing true.
		m_Player.SyncDelStageUnit( m_UniqNo, true );
	}

	//　最後に攻撃したユニットの情報を保持する
	public void SetLastAttackUnit(){
		if(IsKing()){
			m_Player.SetLastAttackUnit( eJobTitle.KING, this, m_LastAttackUnit,m_LastAttackUnitID);
		} else if(IsGuard()){
			m_Player.SetLastAttackUnit( eJobTitle.GUARD, this, m_LastAttackUnit,m_LastAttackUnitID);
		} else if(IsHealer()){
			m_Player.SetLastAttackUnit( eJobTitle.HEALER, this, m_LastAttackUnit,m_LastAttackUnitID);
		} else if ( IsBoss() ){
			// A boss reports its title as BOSS1 plus its boss number, so boss number 2 gives BOSS1
			// + 2; units with none of these roles report nothing.
			m_Player.SetLastAttackUnit( ( eJobTitle ) ( ( int ) eJobTitle.BOSS1 + ( int )m_BossNo ), this, m_LastAttackUnit, m_LastAttackUnitID );
		}
	}
}
