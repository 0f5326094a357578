using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Black tutorial mask on an Image with up to four holes (layers 0 to 3). Each layer has a mask
/// texture, an offset and a scale; the values are pushed to the Image's own material every frame.
/// </summary>
[ExecuteInEditMode()]
[AddComponentMenu("2DxFX/Standard/TutorialMask2D")]
public class TutorialMask2D : MonoBehaviour {
    private string shader = "2DxFX/Standard/TutorialMask2D";
    [HideInInspector][Range(0.0f, 1.0f)] public float _Alpha = 1.0f;
    [HideInInspector] public float _Scale01 = 1.0f;
    [HideInInspector] public float _Offset01X;
    [HideInInspector] public float _Offset01Y;
    [HideInInspector] public float _Scale02 = 1.0f;
    [HideInInspector] public float _Offset02X;
    [HideInInspector] public float _Offset02Y;
    [HideInInspector] public float _Scale03 = 1.0f;
    [HideInInspector] public float _Offset03X;
    [HideInInspector] public float _Offset03Y;
    [HideInInspector] public float _Scale04 = 1.0f;
    [HideInInspector] public float _Offset04X;
    [HideInInspector] public float _Offset04Y;
    private Texture2D[] m_MaskTex = new Texture2D[4];
    private Material tempMaterial;
    private Material defaultMaterial;

    /// <summary>
    /// Sets the mask texture of a layer; null closes that hole. Other layer numbers are ignored.
    /// </summary>
    public void SetTexture (int layer, Texture2D tex) {
        if (layer < 0 || layer >= m_MaskTex.Length) {
            return;
        }
        m_MaskTex[layer] = tex;
    }

    void Update () {
        Image image = GetComponent<Image> ();
        if (image == null || image.material == null) {
            return;
        }
        Material mat = image.material;
        mat.SetFloat ("_Alpha", _Alpha);
        mat.SetFloat ("_Scale01", _Scale01);
        mat.SetFloat ("_Offset01X", _Offset01X);
        mat.SetFloat ("_Offset01Y", _Offset01Y);
        mat.SetFloat ("_Scale02", _Scale02);
        mat.SetFloat ("_Offset02X", _Offset02X);
        mat.SetFloat ("_Offset02Y", _Offset02Y);
        mat.SetFloat ("_Scale03", _Scale03);
        mat.SetFloat ("_Offset03X", _Offset03X);
        mat.SetFloat ("_Offset03Y", _Offset03Y);
        mat.SetFloat ("_Scale04", _Scale04);
        mat.SetFloat ("_Offset04X", _Offset04X);
        mat.SetFloat ("_Offset04Y", _Offset04Y);
        mat.SetTexture ("_Mask01Tex", m_MaskTex[0]);
        mat.SetTexture ("_Mask02Tex", m_MaskTex[1]);
        mat.SetTexture ("_Mask03Tex", m_MaskTex[2]);
        mat.SetTexture ("_Mask04Tex", m_MaskTex[3]);
    }

    // 非アクティブ時の処理
    void OnDisable () {
        if (defaultMaterial != null && GetComponent<Image> () != null) {
            GetComponent<Image> ().material = defaultMaterial;
        }
    }

    // アクティブ時の更新: each enable gives the Image a material of its own.
    void OnEnable () {
        if (defaultMaterial == null) {
            defaultMaterial = new Material (Shader.Find ("Sprites/Default"));
        }
        if (tempMaterial != null) {
            DestroyImmediate (tempMaterial);
        }
        tempMaterial = new Material (Shader.Find (shader));
        tempMaterial.hideFlags = HideFlags.None;
        if (GetComponent<Image> () != null) {
            GetComponent<Image> ().material = tempMaterial;
        }
    }
}
