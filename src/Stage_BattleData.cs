/*
 * Builds stage scenery from one XML text asset. Load parses the asset and records the stage's
 * background id. MakeGameObject_Menu or MakeGameObject_Battle then finds the BgData element with
 * that id and turns each child of its Menu or Battle elements into scene objects under a root.
 * GetStageBgm reads a named BGM entry from the same element. Load must run before the other
 * instance methods, which return false or null while no document is held; the static LoadMenu and
 * LoadBattle wrap both steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;			// XML解析用名前空間.

/// <summary>
/// Holds the name, file and loop flag for one stage BGM entry; GetStageBgm fills m_Name and m_File
/// with the same file attribute and leaves m_Clip unset.
/// </summary>
public class	StageBgm
{
	public string		m_Name;
	public string		m_File;
	public bool			m_Loop;
	public AudioClip	m_Clip;
}

public class StageDataXml
{
	XmlDocument	m_XmlDoc = null;
	string			m_StageID;
	string			m_bg_id;

	void SetStage( M_STAGE m_stage )
	{
		// The stage number is zero-padded to three digits, so 7 becomes "007"; the background id
		// is the last underscore-separated part of m_DataID, so "a_b_12" gives "12".
		m_StageID = string.Format("{0:D3}",m_stage.m_StageID);
		string[] paramater;
		paramater = m_stage.m_DataID.Split('_');
		m_bg_id = paramater [paramater.Length - 1];
	}

	public XmlDocument	Load( M_STAGE m_stage )
	{		
		string fullpath = "Stage/stage";
		SetStage (m_stage);

		//テキストファイル読み込み
		TextAsset BoardXML = AppManager.Resource.LoadTextAsset(fullpath);
		
		// 読み込ませたXMLを利用して処理を行う.
		m_XmlDoc = new XmlDocument();
		// With no resolver, external resources referenced from the XML are not fetched.
		m_XmlDoc.XmlResolver = null;
		// A parse failure is logged and leaves the document null, which the later methods treat as
		// nothing loaded.
		try {
			m_XmlDoc.Load( new System.IO.StringReader( BoardXML.ToString() ) );
		} catch( System.Exception e ) {
			Debug.Log ("StageLoad failed : "+fullpath+"="+e.ToString());
			m_XmlDoc = null;
		}
		return m_XmlDoc;
	}
	public bool MakeGameObject_Menu( GameObject rootObject )
	{
		string bg_select = "Menu";
		if( m_XmlDoc != null )
		{
			try {
				// If no BgData element has the id, FindNode returns null and the next call throws;
				// the catch logs it and the method returns false, keeping any objects already
				// created.
				XmlNode bg_root = FindNode (m_XmlDoc, "BgData", m_bg_id);
				XmlNodeList select_list = bg_root.SelectNodes (bg_select);
				foreach( XmlNode select_node in select_list )
				{
					foreach( XmlNode child_node in select_node.ChildNodes )
					{

						// Only Sprite and Resource children are built for the menu; other child
						// names are skipped.
						if (child_node.Name == "Sprite") {
							LoadMenuImage (rootObject, child_node);
						} else if( child_node.Name == "Resource" )
						{
							LoadBattleResource( rootObject, child_node );
						}
					}
				}
				return true;
			} catch( System.Exception e ) {
				Debug.LogError ( string.Format("StageID:{0}({1}) / Menu failed:{2}", m_StageID, m_bg_id, e.ToString()));
			}
		}
		return false;
	}

	public bool MakeGameObject_Battle( GameObject rootObject )
		
	{
		string bg_select = "Battle";
		if( m_XmlDoc != null )
		{
			try {
				XmlNode bg_root = FindNode (m_XmlDoc, "BgData", m_bg_id);
				XmlNodeList select_list = bg_root.SelectNodes (bg_select);
				foreach( XmlNode select_node in select_list )
				{
					foreach( XmlNode child_node in select_node.ChildNodes )
					{
						
						// Each recognised child name goes to its own builder; unknown names are
						// ignored.
						if( child_node.Name == "Sprite" )
						{
							LoadBattleSprite( rootObject, child_node );
						}
						else if( child_node.Name == "Resource" )
						{
							LoadBattleResource( rootObject, child_node );
						}
						else if( child_node.Name == "RootData" )
						{
							LoadBattleRootData( rootObject, child_node );
						}
						else if( child_node.Name == "ColliData" )
						{
							LoadBattleColliData( rootObject, child_node );
						}
						else if( child_node.Name == "ColliKing" )
						{
							LoadBattleColliKing( rootObject, child_node );
						}
					}
				}
				return true;
			
			} catch( System.Exception e ) {
				Debug.LogError ( string.Format("StageID:{0}({1}) / Battle failed:{2}", m_StageID, m_bg_id, e.ToString()));
			}
		}
		return false;
	}

	public StageBgm	GetStageBgm( string target )
	{
		string bg_select = "Battle";
		StageBgm	stage_bgm = null;

		if( m_XmlDoc != null )
		{
			try {
				XmlNode bg_root = FindNode( m_XmlDoc, "BgData", m_bg_id );
				XmlNodeList select_list = bg_root.SelectNodes (bg_select);

				foreach( XmlNode select_node in select_list )
				{
					foreach( XmlNode child_node in select_node.ChildNodes )
					{	
						// Only the first BGM child of each Battle element is searched, but a match
						// in a later Battle element replaces an earlier one.
						if( child_node.Name == "BGM" )
						{
							foreach (XmlNode node in child_node.ChildNodes) {
								if (node.Name == target) {
									stage_bgm = new StageBgm();

									// A missing file or loop attribute throws; the exception is
									// logged and whatever stage_bgm holds at that point is
									// returned.
									stage_bgm.m_Name = node.Attributes [ "file" ].Value;
									stage_bgm.m_File = stage_bgm.m_Name;

									// Only the exact string "true" sets looping; both branches
									// leave the inner loop.
									if (node.Attributes [ "loop" ].Value == "true") {
										stage_bgm.m_Loop = true;
										break;
									}

									break;
								}
							}
							
							break;
						}
					}
					
				}
			} catch( System.Exception e ) {
				Debug.LogError ( string.Format("StageID:{0}({1}) / GetStageBgm failed:{2}", m_StageID, m_bg_id, e.ToString()));
			}
		}
		return stage_bgm;
	}

	//テキストファイルを解析した結果をシーンのオブジェクトに反映させる処理
	public static bool LoadMenu(GameObject rootObject, M_STAGE m_stage)
	{
		// Each call makes a new instance, so no parsed document is kept between calls.
		StageDataXml stageDataXml = new StageDataXml ();
		if (stageDataXml.Load (m_stage) != null) {
			return stageDataXml.MakeGameObject_Menu (rootObject);
		}
		return false;
	}

	public static bool LoadBattle(GameObject rootObject, M_STAGE m_stage)
	{
		StageDataXml stageDataXml = new StageDataXml ();
		if (stageDataXml.Load (m_stage) != null) {
			return stageDataXml.MakeGameObject_Battle(rootObject);
		}
		return false;
	}

	static XmlNode	FindNode( XmlDocument xmlDoc, string tag, string find_id )
	{
		XmlNode root = null;
		// Searches the whole document, not just the root level, and returns the first match or
		// null; an element with this tag but no id attribute throws.
		XmlNodeList list = xmlDoc.GetElementsByTagName ( tag );
		foreach (XmlNode node in list) {
			if (node.Attributes ["id"].Value == find_id) {
				root = node;
				break;
			}
		}
		return root;
	}
	static void	LoadBattleSprite( GameObject rootObject, XmlNode spriteNode )
	{
		// The object comes from the Stage_BattleSprite prefab, is renamed from the XML and is
		// placed at the root's origin before its transform children are applied.
		GameObject pObj = AppManager.Resource.Global_Prefab( "Stage_BattleSprite" );
		pObj.name = spriteNode.Attributes[ "name" ].Value;
		
		Util.SetParentAndLayer (pObj, rootObject);
		
		pObj.transform.localPosition = Vector3.zero;
		pObj.GetComponent<Stage_BattleSprite> ().LoadSprite ( spriteNode.Attributes [ "file" ].Value );
		
		// Transform children are applied in document order, so a repeated position overrides an
		// earlier one; color requires a SpriteRenderer on the object.
		foreach( XmlNode child_node in spriteNode.ChildNodes )
		{
			
			if( child_node.Name == "position" )
			{			
				pObj.transform.localPosition = LoadVector3( child_node );
			}
			else if( child_node.Name == "rotation" )
			{			
				pObj.transform.localEulerAngles = LoadVector3( child_node );
			}
			else if( child_node.Name == "scale" )
			{			
				pObj.transform.localScale = LoadVector3( child_node );
			}
			else if( child_node.Name == "color" )
			{			
				pObj.GetComponent<SpriteRenderer>().color = LoadColor( child_node );
			}
		}
	}

	static void	LoadBattleResource( GameObject rootObject, XmlNode resourceNode )
	{
		GameObject	pObject;

		// Loads an object by path into the temporary cache, then applies the same position,
		// rotation, scale and color children as a sprite.
		pObject = AppManager.Resource.LoadGameObject( AssetBundleSystem.eCacheType.Temp,  resourceNode.Attributes[ "file" ].Value );
		pObject.name = resourceNode.Attributes[ "name" ].Value;
		
		Util.SetParentAndLayer (pObject, rootObject);
		
		pObject.transform.localPosition = Vector3.zero;
	
		foreach( XmlNode child_node in resourceNode.ChildNodes )
		{
			
			if( child_node.Name == "position" )
			{			
				pObject.transform.localPosition = LoadVector3( child_node );
			}
			else if( child_node.Name == "rotation" )
			{			
				pObject.transform.localEulerAngles = LoadVector3( child_node );
			}
			else if( child_node.Name == "scale" )
			{			
				pObject.transform.localScale = LoadVector3( child_node );
			}
			else if( child_node.Name == "color" )			
			{			
				pObject.GetComponent<SpriteRenderer>().color = LoadColor( child_node );
			}
		}

		// Only the first ParticleSystem found in the hierarchy is started.
		ParticleSystem	particle = pObject.GetComponentInChildren<ParticleSystem>();
		if( particle!=null )
		{
			particle.Play();
		}
	}

	static void	LoadBattleRootData( GameObject rootObject, XmlNode rootNode )
	{
		// Both the container and each point get a 0.5 by 0.5 rect; the container is named after
		// the XML element, RootData.
		Vector2 iconSize = new Vector2 (0.5f, 0.5f);
		GameObject parentObject = new GameObject();
		parentObject.name = rootNode.Name;
		Util.SetParentAndLayer (parentObject, rootObject);
		
		RectTransform rectTransform = parentObject.AddComponent<RectTransform>();
		rectTransform.localPosition = Vector3.zero;
		rectTransform.sizeDelta = iconSize;

		int rectIndex = 0;
		// Every child node becomes a point named point_0, point_1 and so on, positioned from its x
		// and y attributes; this path parents with SetParent rather than Util.SetParentAndLayer.
		foreach( XmlNode child_node in rootNode.ChildNodes )
		{
			GameObject	target = new GameObject();
			target.name = "point_" + rectIndex;
			rectIndex ++;
			
			target.transform.SetParent (parentObject.transform);
			
			RectTransform	rectTr = target.AddComponent<RectTransform>();
			rectTr.localPosition = LoadVector2( child_node );
			rectTr.sizeDelta = iconSize;

		}
	}

	static void	LoadBattleColliData( GameObject rootObject, XmlNode rootNode )
	{
		GameObject parentObject = new GameObject();
		parentObject.name = rootNode.Name;
		Util.SetParentAndLayer (parentObject, rootObject);
		
		RectTransform rectTransform = parentObject.AddComponent<RectTransform>();
		rectTransform.sizeDelta = new Vector2 (0.1f, 0.1f);		
		rectTransform.localPosition = Vector3.zero;

		int rectIndex = 0;
		// Each child becomes rect_N with its position from x and y and its size from w and h, so a
		// child with x=1 y=2 w=3 h=4 gives a 3 by 4 rect at (1, 2).
		foreach( XmlNode child_node in rootNode.ChildNodes )
		{
			GameObject	target = new GameObject();
			target.name = "rect_" + rectIndex;
			rectIndex ++;

			Util.SetParentAndLayer (target, parentObject);

			RectTransform	rectTr = target.AddComponent<RectTransform>();
			rectTr.localPosition = LoadVector2( child_node );
			rectTr.sizeDelta = LoadSize2( child_node );

		}
	}

	static void LoadBattleColliKing(GameObject rootObject, XmlNode rootNode)
	{
		GameObject parentObject = new GameObject();
		parentObject.name = rootNode.Name;
		Util.SetParentAndLayer (parentObject, rootObject);

		// Unlike ColliData, the rect comes from the element's own attributes, not from children.
		RectTransform	rectTr = parentObject.AddComponent<RectTransform>();
		rectTr.sizeDelta = LoadSize2 (rootNode);
		rectTr.localPosition = LoadVector2 (rootNode);
	}

	static void	LoadMenuImage( GameObject rootObject, XmlNode spriteNode )
	{
		// Works like LoadBattleSprite but is built from the Stage_MenuImage prefab, whose
		// LoadSprite also sizes the rect from the texture.
		GameObject pObject2 = AppManager.Resource.Global_Prefab( "Stage_MenuImage" );
		pObject2.name = spriteNode.Attributes[ "name" ].Value;
		
		Util.SetParentAndLayer (pObject2, rootObject);
		
		pObject2.transform.localPosition = Vector3.zero;
		pObject2.GetComponent<Stage_MenuImage>().LoadSprite ( spriteNode.Attributes [ "file" ].Value );
		
		foreach (XmlNode child_node in spriteNode.ChildNodes)
		{
			
			if (child_node.Name == "position")
			{			
				pObject2.transform.localPosition = LoadVector3 (child_node);
			}
			else if (child_node.Name == "rotation")
			{			
				pObject2.transform.localEulerAngles = LoadVector3 (child_node);
			}
			else if (child_node.Name == "scale")
			{			
				pObject2.transform.localScale = LoadVector3 (child_node);
			}
			else if (child_node.Name == "color")
			{			
				pObject2.GetComponent<SpriteRenderer> ().color = LoadColor (child_node);
			}
		}
	}

	static Vector2	LoadVector2(XmlNode node)
	{
		Vector2 vec = Vector2.zero;
		// Invariant culture makes "1.5" parse the same way on devices whose locale uses a comma; a
		// missing attribute throws NullReferenceException.
		vec.x = float.Parse (node.Attributes [ "x" ].Value, System.Globalization.CultureInfo.InvariantCulture);
		vec.y = float.Parse (node.Attributes [ "y" ].Value, System.Globalization.CultureInfo.InvariantCulture);
		return vec;
	}
	static Vector2	LoadSize2(XmlNode node)
	{
		Vector2 size = Vector2.zero;
		size.x = float.Parse (node.Attributes[ "w" ].Value, System.Globalization.CultureInfo.InvariantCulture);
		size.y = float.Parse (node.Attributes [ "h" ].Value, System.Globalization.CultureInfo.InvariantCulture);
		return size;
	}

	static Vector3	LoadVector3(XmlNode node)
	{
		Vector3 vec = Vector3.zero;
		vec.x = float.Parse (node.Attributes [ "x" ].Value, System.Globalization.CultureInfo.InvariantCulture);
		vec.y = float.Parse (node.Attributes [ "y" ].Value, System.Globalization.CultureInfo.InvariantCulture);
		vec.z = float.Parse (node.Attributes [ "z" ].Value, System.Globalization.CultureInfo.InvariantCulture);
		return vec;
	}

	static Color	LoadColor(XmlNode node)
	{
		// All four channels r, g, b and a are required, each as a float, normally from 0 to 1.
		Color color = Color.white;
		color.r = float.Parse ( node.Attributes [ "r" ].Value, System.Globalization.CultureInfo.InvariantCulture );
		color.g = float.Parse ( node.Attributes [ "g" ].Value, System.Globalization.CultureInfo.InvariantCulture  );
		color.b = float.Parse ( node.Attributes [ "b" ].Value, System.Globalization.CultureInfo.InvariantCulture );
		color.a = float.Parse ( node.Attributes [ "a" ].Value, System.Globalization.CultureInfo.InvariantCulture );
		return color;
	}
}
