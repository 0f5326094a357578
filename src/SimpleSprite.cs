/*
 * Replaces the SpriteRenderer's sprite with one loaded from Resources by path.
 */
using UnityEngine;

public class SimpleSprite : MonoBehaviour {
	public void LoadImage( string sprFile)
	{
		this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(sprFile);
	}
}
