/*
 * Exposes the texture and alpha of the RawImage on this GameObject. The image is fetched in Start,
 * so both properties fail if used before Start runs.
 */
using UnityEngine;

public class BGTexture : MonoBehaviour
{
    private UnityEngine.UI.RawImage img = null;

    public float alpha
    {
        get { return img.color.a; }
        set { img.color = new Color(img.color.r, img.color.g, img.color.b, value); }
    }

    public UnityEngine.Texture mainTexture
    {
        get { return img.texture; }
        set { img.texture = value; }
    }

    void Start()
    {
        img = GetComponent<UnityEngine.UI.RawImage>();
    }

    void Update()
    {
    }
}
