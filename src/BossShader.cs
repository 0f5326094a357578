/*
 * Drives a UI Image's material from a fixed shader. On enable it builds a fresh material from that
 * shader, assigns it to the Image, and binds five textures loaded from Resources: the base texture
 * repeats and the four masks clamp. Start binds the same textures again. Update pushes the time
 * field into the material each frame while ActiveChange is set, and setting ShaderChange to 1
 * makes the next Update rebuild the material. Disabling the component switches the Image to a
 * Sprites/Default material; in the editor outside play mode, destroy also frees the built
 * material.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[ExecuteInEditMode()]
[AddComponentMenu("2DxFX/Standard/BossShader")]

public class BossShader : MonoBehaviour {
    /// <summary>
    /// Shader name looked up with Shader.Find whenever a material is built, in OnEnable and in the
    /// ShaderChange rebuild.
    /// </summary>
    private string shader = "2DxFX/Standard/BossShader";
    [HideInInspector] public Material ForceMaterial;
    [HideInInspector] public bool ActiveChange = true;
    [HideInInspector] public Texture2D _BaseTex;
    [HideInInspector] public Texture2D _Mask01Tex;
    [HideInInspector] public Texture2D _Mask02Tex;
    [HideInInspector] public Texture2D _Mask03Tex;
    [HideInInspector] public Texture2D _Mask04Tex;
    [HideInInspector][Range(0.0f, 1.0f)] public float time;
    /// <summary>
    /// When this is 1, the next Update destroys the current built material, builds a new one and
    /// resets this to 0.
    /// </summary>
    [HideInInspector] public int ShaderChange = 0;
    private Material tempMaterial;
    private Material defaultMaterial;

    /// <summary>
    /// Lets other code run the per-frame step on demand, for example to apply a changed time
    /// outside the normal loop.
    /// </summary>
    public void CallUpdate () {
        Update ();
    }
    void Awake () {
    }
    void Start () {
        ShaderChange = 0;

        _BaseTex = Resources.Load ("UI_tutorial_mask01_base") as Texture2D;

        // All four mask fields load the same resource, so the shader's four mask slots receive one
        // texture.
        _Mask01Tex = Resources.Load ("UI_tutorial_mask02_chara") as Texture2D;

        _Mask02Tex = Resources.Load ("UI_tutorial_mask02_chara") as Texture2D;

        _Mask03Tex = Resources.Load ("UI_tutorial_mask02_chara") as Texture2D;

        _Mask04Tex = Resources.Load ("UI_tutorial_mask02_chara") as Texture2D;

        // Writes to the material the Image holds now, which is the one OnEnable assigned, since
        // OnEnable runs before Start.
        if (gameObject.GetComponent<Image> () != null) {
            GetComponent<Image> ().material.SetTexture ("_BaseTex", _BaseTex);
            GetComponent<Image> ().material.SetTexture ("_Mask01Tex", _Mask01Tex);
            GetComponent<Image> ().material.SetTexture ("_Mask02Tex", _Mask02Tex);
            GetComponent<Image> ().material.SetTexture ("_Mask03Tex", _Mask03Tex);
            GetComponent<Image> ().material.SetTexture ("_Mask04Tex", _Mask04Tex);
        }
    }

    void Update () {
        if (ShaderChange == 1) {
            if (tempMaterial != null) {
                // Destroying the old built material before replacing it keeps rebuilt copies from
                // piling up.
                DestroyImmediate (tempMaterial);
            }
            tempMaterial = new Material (Shader.Find (shader));
            tempMaterial.hideFlags = HideFlags.None;

            if (gameObject.GetComponent<Image> () != null) {
                GetComponent<Image> ().material = tempMaterial;
            }
            ShaderChange = 0;
        }

        // The value goes to a property named "time" with no underscore, so the shader must declare
        // that exact name.
        if (ActiveChange) {
            if (gameObject.GetComponent<Image> () != null) {
                GetComponent<Image> ().material.SetFloat ("time", time);
            }
        }
    }

    // 終了時の処理
    void OnDestroy () {
        // 未使用のマテリアルを開放してあげる
        if (!Application.isPlaying && Application.isEditor) {
            if (tempMaterial != null) {
                DestroyImmediate (tempMaterial);
            }

            if (gameObject.activeSelf == true && defaultMaterial != null && gameObject.GetComponent<Image> () != null) {
                GetComponent<UnityEngine.UI.Image>().material = defaultMaterial;

                GetComponent<UnityEngine.UI.Image> ().material.hideFlags = HideFlags.None;
            }
        }
    }

    // 非アクティブ時の処理
    void OnDisable () {
        // activeSelf is still true when only this component is disabled, so the Image returns to
        // the default material; if the whole GameObject was deactivated, the Image keeps the built
        // material.
        if (gameObject.activeSelf == true && defaultMaterial != null && gameObject.GetComponent<Image> () != null) {
            GetComponent<UnityEngine.UI.Image>().material = defaultMaterial;

            GetComponent<UnityEngine.UI.Image> ().material.hideFlags = HideFlags.None;
        }
    }

    // アクティブ時の更新
    void OnEnable () {
        // The default material is built once and reused across enable cycles, while the built
        // material is created anew on every enable.
        if (defaultMaterial == null) {
            defaultMaterial = new Material (Shader.Find ("Sprites/Default"));
        }
        ActiveChange = true;
        tempMaterial = new Material (Shader.Find (shader));
        tempMaterial.hideFlags = HideFlags.None;

        if (gameObject.GetComponent<Image> () != null) {
            GetComponent<Image> ().material = tempMaterial;
        }

        _BaseTex = Resources.Load ("UI_tutorial_mask01_base") as Texture2D;

        _Mask01Tex = Resources.Load ("UI_tutorial_mask02_chara") as Texture2D;

        _Mask02Tex = Resources.Load ("UI_tutorial_mask02_chara") as Texture2D;

        _Mask03Tex = Resources.Load ("UI_tutorial_mask02_chara") as Texture2D;

        _Mask04Tex = Resources.Load ("UI_tutorial_mask02_chara") as Texture2D;

        // Wrap modes and bindings apply only when all five loads succeed; if any resource is
        // missing, the new material is left without these textures.
        if (_Mask01Tex && _Mask02Tex && _Mask03Tex && _Mask04Tex && _BaseTex) {
            _BaseTex.wrapMode = TextureWrapMode.Repeat;

            _Mask01Tex.wrapMode = TextureWrapMode.Clamp;

            _Mask02Tex.wrapMode = TextureWrapMode.Clamp;

            _Mask03Tex.wrapMode = TextureWrapMode.Clamp;

            _Mask04Tex.wrapMode = TextureWrapMode.Clamp;

            if (gameObject.GetComponent<Image> () != null) {
                GetComponent<Image> ().material.SetTexture ("_BaseTex", _BaseTex);
                GetComponent<Image> ().material.SetTexture ("_Mask01Tex", _Mask01Tex);
                GetComponent<Image> ().material.SetTexture ("_Mask02Tex", _Mask02Tex);
                GetComponent<Image> ().material.SetTexture ("_Mask03Tex", _Mask03Tex);
                GetComponent<Image> ().material.SetTexture ("_Mask04Tex", _Mask04Tex);
            }
        }
    }

    /// <summary>
    /// Writes straight to the Image's material, so an Image must be present; this sets _MainTex,
    /// not one of the five slots.
    /// </summary>
    public void SetTexture (Texture2D _tex) {
        GetComponent<Image> ().material.SetTexture ("_MainTex", _tex);
    }
}
