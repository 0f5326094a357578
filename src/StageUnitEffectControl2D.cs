/*
 * Pushes a fixed set of outline, color, region and HSV parameters into the renderer's shared
 * material every frame. OnEnable builds a new material from a fixed shader and, when a
 * SpriteRenderer is present, makes it the renderer's shared material. Update then copies every
 * public field into the current shared material under matching property names. SetEnemyColor
 * changes only the four enemy HSV fields, which reach the material on the next Update or
 * CallUpdate. In the editor outside play mode, destroy frees the built material.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[ExecuteInEditMode()]
[AddComponentMenu("2DxFX/Standard/StageUnitEffectControl2D")]

public class StageUnitEffectControl2D : MonoBehaviour {
    private string shader = "2DxFX/Standard/StageUnitEffectControl2D";
    /// <summary>
    /// The outline color starts as white with zero alpha.
    /// </summary>
    public Color _OutlineColorX = new Color(1,1,1,0);
    public float _OutlineSpread = 0.001f;
    public float _AColorR;
    public float _AColorG;
    public float _AColorB;
    public float _BColorR;
    public float _BColorG;
    public float _BColorB;
    public float _CColorR;
    public float _CColorG;
    public float _CColorB;
    public float _xCenter;
    public float _yCenter;
    public float _xMin;
    public float _xMax;
    public float _yMin;
    public float _yMax;
    public float _Threshold;
    public float _OutlineAlpha;
    /// <summary>
    /// HSV defaults: tolerance 1, hue shift 180, saturation 1 and brightness 1; the enemy set
    /// starts with hue shift 0.
    /// </summary>
    public float _HSVTolerance = 1f;
    public float _HSVHueShift = 180f;
    public float _HSVSaturation = 1f;
    public float _HSVValueBrightness = 1f;
    public Color _HSVColor = new Color(0,1,1,1);
    public float _HSVToleranceEnemy = 1f;
    public float _HSVHueShiftEnemy;
    public float _HSVSaturationEnemy = 1f;
    public float _HSVValueBrightnessEnemy = 1f;
    public Color _HSVColorEnemy = new Color(0,1,1,1);

    void Awake () {
    }
    void Start () {

    }

    public void CallUpdate () {
        Update ();
    }
    void Update () {
        // Writes go to the shared material, so every renderer using it changes; without a
        // SpriteRenderer, this is whatever material the renderer already had, not the one built in
        // OnEnable.
        Material material = GetComponent<Renderer> ().sharedMaterial;

        // The field is inverted before sending: 0 sends 1, and 0.25 sends 0.75.
        material.SetFloat ("_OutlineAlpha", 1-_OutlineAlpha);
        material.SetColor ("_OutlineColorX", _OutlineColorX);

        material.SetFloat ("_OutlineSpread", _OutlineSpread);
        material.SetFloat ("_AColorR", _AColorR);
        material.SetFloat ("_AColorG", _AColorG);
        material.SetFloat ("_AColorB", _AColorB);
        material.SetFloat ("_BColorR", _BColorR);
        material.SetFloat ("_BColorG", _BColorG);
        material.SetFloat ("_BColorB", _BColorB);
        material.SetFloat ("_CColorR", _CColorR);
        material.SetFloat ("_CColorG", _CColorG);
        material.SetFloat ("_CColorB", _CColorB);
        material.SetFloat ("_xCenter", _xCenter);
        material.SetFloat ("_yCenter", _yCenter);
        material.SetFloat ("_xMin", _xMin);
        material.SetFloat ("_xMax", _xMax);
        material.SetFloat ("_yMin", _yMin);
        material.SetFloat ("_yMax", _yMax);
        material.SetFloat ("_Threshold", _Threshold);
        material.SetColor ("_HSVColor", _HSVColor);
        material.SetFloat ("_HSVTolerance", _HSVTolerance);
        material.SetFloat ("_HSVHueShift", _HSVHueShift);
        // Saturation and brightness go out under the shorter property names _HSVSat and _HSVVal,
        // and likewise for the enemy set.
        material.SetFloat ("_HSVSat", _HSVSaturation);
        material.SetFloat ("_HSVVal", _HSVValueBrightness);
        material.SetColor ("_HSVColorEnemy", _HSVColorEnemy);
        material.SetFloat ("_HSVToleranceEnemy", _HSVToleranceEnemy);
        material.SetFloat ("_HSVHueShiftEnemy", _HSVHueShiftEnemy);
        material.SetFloat ("_HSVSatEnemy", _HSVSaturationEnemy);
        material.SetFloat ("_HSVValEnemy", _HSVValueBrightnessEnemy);
    }

    public void SetEnemyColor(bool _flg) {
        // true gives tolerance 1, hue shift 0, saturation 0.75 and brightness 0.65; false gives 0,
        // 0, 1 and 1, so hue shift is 0 either way.
        _HSVToleranceEnemy = _flg ? 1 : 0;
        _HSVHueShiftEnemy = _flg ? 0 : 0;
        _HSVSaturationEnemy = _flg ? 0.75f : 1f;
        _HSVValueBrightnessEnemy = _flg ? 0.65f : 1f;
    }

    // 終了時の処理
    void OnDestroy () {
        // 未使用のマテリアルを開放してあげる
        if (!Application.isPlaying && Application.isEditor) {
            if (m_Material != null) {
                DestroyImmediate (m_Material);
            }
        }
    }

    // 非アクティブ時の処理
    void OnDisable () {

    }

    // アクティブ時の更新
    void OnEnable () {
        // A new material is built on every enable; only OnDestroy, in the editor outside play
        // mode, destroys it.
        m_Material = new Material (Shader.Find (shader));
        m_Material.hideFlags = HideFlags.None;

        if (gameObject.GetComponent<SpriteRenderer> () != null) {
            GetComponent<Renderer> ().sharedMaterial = m_Material;
        }
    }

    /// <summary>
    /// Material built in OnEnable, kept so OnDestroy can free it.
    /// </summary>
    private Material m_Material;
}
