/*
 * Applies a range-indicator shader to either a SpriteRenderer or a UI Image, checking the
 * SpriteRenderer first wherever both could exist. The material comes either from ForceMaterial,
 * whose shader is overwritten with the fixed one, or from a fresh material built in OnEnable.
 * Three textures loaded from Resources are bound to it. ShaderChange is a two-state flag shared by
 * OnEnable and Update: 0 with a ForceMaterial switches to that material and sets the flag to 1,
 * while 1 with no ForceMaterial builds a new material and returns it to 0. Scale, offset and alpha
 * are copied each frame while ActiveChange is set. Disable and destroy can fall back to a
 * Sprites/Default material.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[ExecuteInEditMode()]
[AddComponentMenu("2DxFX/Standard/KingArea2D")]

public class KingArea2D : MonoBehaviour {
    private string shader = "2DxFX/Standard/KingArea2D";
    [HideInInspector] public Material ForceMaterial;
    /// <summary>
    /// Cleared when Update adopts ForceMaterial, which stops the per-frame property copy; only the
    /// OnEnable branch that builds a material sets it back to true.
    /// </summary>
    [HideInInspector] public bool ActiveChange = true;
    [HideInInspector] public Texture2D _KingTex;
    [HideInInspector] public Texture2D _KingMaskTex;
    [HideInInspector] public Texture2D _ItemTex;
    /// <summary>
    /// Scale fields start at 1 and offsets at 0; all seven float fields reach the material only
    /// through Update.
    /// </summary>
    [HideInInspector][Range(0.0f, 5.0f)] public float _Scale1=1.0f;
    [HideInInspector][Range(-2.0f, 2.0f)] public float _OffsetX1;
    [HideInInspector][Range(-2.0f, 2.0f)] public float _OffsetY1;
    [HideInInspector][Range(0.0f, 5.0f)] public float _Scale2=1.0f;
    [HideInInspector][Range(-2.0f, 2.0f)] public float _OffsetX2;
    [HideInInspector][Range(-2.0f, 2.0f)] public float _OffsetY2;
    [HideInInspector][Range(0.0f, 1.0f)] public float _Alpha;
    [HideInInspector] public int ShaderChange = 0;
    private Material tempMaterial;
    private Material defaultMaterial;
    /// <summary>
    /// Cached Image, filled in Awake and refilled by Update, OnEnable, OnDisable and OnDestroy
    /// whenever an Image is present and the cache is empty.
    /// </summary>
    private UnityEngine.UI.Image CanvasImage;

    public void CallUpdate () {
        Update ();
    }
    /// <summary>
    /// Awake runs before OnEnable, so OnEnable's Image branch normally finds this cache already
    /// filled.
    /// </summary>
    void Awake () {
        if (gameObject.GetComponent<Image> () != null) {
            CanvasImage = gameObject.GetComponent<Image> ();
        }
    }
    void Start () {
        ShaderChange = 0;

        // Start loads the same three textures as OnEnable and binds them to the current material,
        // but leaves wrap modes to OnEnable.
        _KingTex = Resources.Load ("UI_battle_unit_range_circle") as Texture2D;

        _KingMaskTex = Resources.Load ("UI_battle_unit_range_mask") as Texture2D;

        _ItemTex = Resources.Load ("UI_battle_item_range_mask") as Texture2D;

        if (gameObject.GetComponent<SpriteRenderer> () != null) {
            // sharedMaterial is the material the renderer shares, so with ForceMaterial every
            // other user of that material sees these textures too.
            GetComponent<Renderer> ().sharedMaterial.SetTexture ("_KingTex", _KingTex);
            GetComponent<Renderer> ().sharedMaterial.SetTexture ("_KingMaskTex", _KingMaskTex);
            GetComponent<Renderer> ().sharedMaterial.SetTexture ("_ItemTex", _ItemTex);
        }else if(gameObject.GetComponent<Image>() != null) {
            CanvasImage.material.SetTexture ("_KingTex", _KingTex);
            CanvasImage.material.SetTexture ("_KingMaskTex", _KingMaskTex);
            CanvasImage.material.SetTexture ("_ItemTex", _ItemTex);
        }
    }

    void Update () {
        if (gameObject.GetComponent<Image> () != null && CanvasImage == null) {
            CanvasImage = gameObject.GetComponent<Image> ();
        }

        // Trace: when ForceMaterial is set and ShaderChange is 0, the built material is destroyed,
        // ForceMaterial is assigned with the fixed shader, ShaderChange becomes 1 and ActiveChange
        // false. If ForceMaterial is cleared later, the next frame sees 1 with no ForceMaterial,
        // builds a new material and returns to 0.
        if (ShaderChange == 0 && ForceMaterial != null) {
            ShaderChange = 1;
            if (tempMaterial != null) {
                DestroyImmediate (tempMaterial);
            }
            if (gameObject.GetComponent<SpriteRenderer> () != null) {
                GetComponent<Renderer> ().sharedMaterial = ForceMaterial;
            }else if(gameObject.GetComponent<Image>() != null) {
                CanvasImage.material = ForceMaterial;
            }
            ForceMaterial.hideFlags = HideFlags.None;
            // The shader is replaced on the supplied material itself, so that material renders
            // with this shader wherever else it is used.
            ForceMaterial.shader = Shader.Find (shader);
            ActiveChange = false;
        }
        if (ForceMaterial == null && ShaderChange == 1) {
            if (tempMaterial != null) {
                DestroyImmediate (tempMaterial);
            }
            // A material rebuilt here has no textures bound; only OnEnable and Start bind them.
            tempMaterial = new Material (Shader.Find (shader));
            tempMaterial.hideFlags = HideFlags.None;

            if (gameObject.GetComponent<SpriteRenderer> () != null) {
                GetComponent<Renderer> ().sharedMaterial = tempMaterial;
            }else if(gameObject.GetComponent<Image>() != null) {
                CanvasImage.material = tempMaterial;
            }
            ShaderChange = 0;
        }
        if (ActiveChange) {
            // Only the SpriteRenderer path receives these values; with a UI Image, the scale,
            // offset and alpha fields are never pushed.
            if (gameObject.GetComponent<SpriteRenderer> () != null) {
                GetComponent<Renderer> ().sharedMaterial.SetFloat ("_OffsetX1", _OffsetX1);
                GetComponent<Renderer> ().sharedMaterial.SetFloat ("_OffsetY1", _OffsetY1);
                GetComponent<Renderer> ().sharedMaterial.SetFloat ("_Scale1", _Scale1);
                GetComponent<Renderer> ().sharedMaterial.SetFloat ("_OffsetX2", _OffsetX2);
                GetComponent<Renderer> ().sharedMaterial.SetFloat ("_OffsetY2", _OffsetY2);
                GetComponent<Renderer> ().sharedMaterial.SetFloat ("_Scale2", _Scale2);
                GetComponent<Renderer> ().sharedMaterial.SetFloat ("_Alpha", _Alpha);
            }
        }
    }

    // 終了時の処理
    void OnDestroy () {
        if (gameObject.GetComponent<Image> () != null && CanvasImage == null) {
            CanvasImage = gameObject.GetComponent<Image> ();
        }
        // 未使用のマテリアルを開放してあげる
        if (!Application.isPlaying && Application.isEditor) {
            if (tempMaterial != null) {
                DestroyImmediate (tempMaterial);
            }

            // The default material is restored only while the GameObject itself is active; when
            // the object is inactive, the renderer keeps whatever material it had.
            if (gameObject.activeSelf == true && defaultMaterial != null) {
                if (gameObject.GetComponent<SpriteRenderer> () != null) {
                    GetComponent<Renderer> ().sharedMaterial = defaultMaterial;
                    GetComponent<Renderer> ().sharedMaterial.hideFlags = HideFlags.None;
                }else if(gameObject.GetComponent<Image>() != null) {
                    CanvasImage.material = defaultMaterial;

                    CanvasImage.material.hideFlags = HideFlags.None;
                }
            }
        }
    }

    // 非アクティブ時の処理
    void OnDisable () {
        if (gameObject.GetComponent<Image> () != null && CanvasImage == null) {
            CanvasImage = gameObject.GetComponent<Image> ();
        }
        // Same rule as in OnDestroy: disabling just this component restores the default material,
        // while deactivating the GameObject does not.
        if (gameObject.activeSelf == true && defaultMaterial != null) {
            if (gameObject.GetComponent<SpriteRenderer> () != null) {
                GetComponent<Renderer> ().sharedMaterial = defaultMaterial;
                GetComponent<Renderer> ().sharedMaterial.hideFlags = HideFlags.None;
            }else if(gameObject.GetComponent<Image>() != null) {
                CanvasImage.material = defaultMaterial;

                CanvasImage.material.hideFlags = HideFlags.None;
            }
        }
    }

    // アクティブ時の更新
    void OnEnable () {
        if (gameObject.GetComponent<Image> () != null && CanvasImage == null) {
            CanvasImage = gameObject.GetComponent<Image> ();
        }
        if (defaultMaterial == null) {
            defaultMaterial = new Material (Shader.Find ("Sprites/Default"));
        }
        // Without ForceMaterial, a new material is built and ActiveChange turned on. With one, the
        // supplied material gets the fixed shader and ActiveChange keeps its value. ShaderChange
        // is untouched, so if it is 0 the next Update assigns ForceMaterial again and clears
        // ActiveChange.
        if (ForceMaterial == null) {
            ActiveChange = true;
            tempMaterial = new Material (Shader.Find (shader));
            tempMaterial.hideFlags = HideFlags.None;

            if (gameObject.GetComponent<SpriteRenderer> () != null) {
                GetComponent<Renderer> ().sharedMaterial = tempMaterial;
            }else if(gameObject.GetComponent<Image>() != null) {
                CanvasImage.material = tempMaterial;
            }

            _KingTex = Resources.Load ("UI_battle_unit_range_circle") as Texture2D;

            _KingMaskTex = Resources.Load ("UI_battle_unit_range_mask") as Texture2D;

            _ItemTex = Resources.Load ("UI_battle_item_range_mask") as Texture2D;
        } else {
            ForceMaterial.shader = Shader.Find (shader);
            ForceMaterial.hideFlags = HideFlags.None;
            if (gameObject.GetComponent<SpriteRenderer> () != null) {
                GetComponent<Renderer> ().sharedMaterial = ForceMaterial;
            }else if(gameObject.GetComponent<Image>() != null) {
                CanvasImage.material = ForceMaterial;
            }

            _KingTex = Resources.Load ("UI_battle_unit_range_circle") as Texture2D;

            _KingMaskTex = Resources.Load ("UI_battle_unit_range_mask") as Texture2D;

            _ItemTex = Resources.Load ("UI_battle_item_range_mask") as Texture2D;
        }

        // Bound only if all three loads succeed; the item texture repeats while the two other
        // textures clamp.
        if (_KingTex && _KingMaskTex && _ItemTex) {
            _KingTex.wrapMode = TextureWrapMode.Clamp;

            _KingMaskTex.wrapMode = TextureWrapMode.Clamp;

            _ItemTex.wrapMode = TextureWrapMode.Repeat;

            if (gameObject.GetComponent<SpriteRenderer> () != null) {
                GetComponent<Renderer> ().sharedMaterial.SetTexture ("_KingTex", _KingTex);
                GetComponent<Renderer> ().sharedMaterial.SetTexture ("_KingMaskTex", _KingMaskTex);
                GetComponent<Renderer> ().sharedMaterial.SetTexture ("_ItemTex", _ItemTex);
            }else if(gameObject.GetComponent<Image>() != null) {
                CanvasImage.material.SetTexture ("_KingTex", _KingTex);
                CanvasImage.material.SetTexture ("_KingMaskTex", _KingMaskTex);
                CanvasImage.material.SetTexture ("_ItemTex", _ItemTex);
            }
        }
    }
}
