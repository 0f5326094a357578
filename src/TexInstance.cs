/*
 * Wraps one instantiated sprite prefab. OnInstantiate creates it under a parent and caches its
 * SpriteRenderer, which mainTexture and alpha need, so it must run first. OnDisabled hides the
 * object and reattaches it to the stored parent, undoing any reparenting done while it was active.
 */
using UnityEngine;

public class TexInstance
{
    public GameObject obj = null;

    private SpriteRenderer sr = null;
    public Transform parent = null;

    public Sprite mainTexture
    {
        get { return sr.sprite; }
        set { sr.sprite = value; }
    }

    public float alpha
    {
        get { return sr.color.a; }
        set { sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, value); }
    }

    public void OnInstantiate( GameObject prefab, Transform _parent )
    {
        obj = GameObject.Instantiate(prefab);
		sr  = obj.GetComponent<SpriteRenderer>();
        parent     = _parent;

        obj.transform.parent = parent;
        obj.transform.localPosition = Vector3.zero;
    }
    public void OnEnabled()
    {
        obj.gameObject.SetActive( true );
    }

    public void OnDisabled()
    {
        obj.gameObject.SetActive( false );
        obj.transform.parent = parent;
    }

    public void OnLateUpdate()
    {
    }
    public bool OnUpdate()
    {
        return true;
    }
}
