/*
 * Holds a CPU opponent deck of eight unit IDs, saved to and loaded from player prefs, plus a debug
 * settings scene built from GUILayout row helpers. CPU_DECK_DATA fills a default deck from common
 * units that have no stage. Load_DeckData falls back to that default when the stored text is empty
 * or fails IsDeckDataCheck. Scene_SystemSetting loads the deck in Awake, records the language on
 * its first ExecScene pass, and in its LOAD state waits for the server before switching to
 * MenuCube. Most helpers that take y by reference draw a name at x 10 and their controls on that
 * row, then add 20 to y so callers stack rows.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class CPU_DECK_DATA
{
    /// <summary>
    /// Sized by DECK_NUM; IsDeckDataCheck rejects any other length, such as a deserialised array of
    /// a different size.
    /// </summary>
    public int[] m_ID = new int[DECK_NUM];
    public const int DECK_NUM = 8;

    public CPU_DECK_DATA()
    {
        DeckInit();
    }

    public void DeckInit()
    {
        // Takes the first eight units, in the order the dictionary enumerates them, with m_StageID
        // 0 and dispose type COMMON. With fewer matches, the remaining slots stay 0.
        m_ID = new int[DECK_NUM];

        int ucnt = 0;

        foreach (var itr in M_UNIT_PARAM_DICT.Instance.GetDictionary())
        {
            M_UNIT_PARAM prm = itr.Value;
            if (prm.m_StageID != 0 || prm.m_DisposeType != eDisposeType.COMMON) { continue; }

            m_ID[ucnt] = prm.m_UnitID;
            ucnt++;
            // Stops once every slot is filled, so further matches can't index past the array.
            if (ucnt >= m_ID.Length) { return; }
        }
    }

    public bool IsDeckDataCheck()
    {
        // The length is checked first, so the loop below can't index out of range on a short
        // array.
        if (DECK_NUM != m_ID.Length) { return false; }

        for (int i = 0; i < DECK_NUM; i++)
        {
            M_UNIT_PARAM prm = M_UNIT_PARAM_DICT.Instance.Find(m_ID[i]);
            if (prm == null) { return false; }
        }
        return true;
    }

    public static CPU_DECK_DATA Load_DeckData()
    {
        string data = AppPlayerPrefs.Data.d_DECK_DATA_KEY;
        // Missing or empty saved text, or a deck that fails the check, yields a freshly built
        // default deck.
        if (!string.IsNullOrEmpty(data))
        {
            var deck = azSerializer.Deserialize<CPU_DECK_DATA>(data);
            if( deck.IsDeckDataCheck()){
                return deck;
            }
        }
        return new CPU_DECK_DATA();
    }

    public static void Save_DeckData(CPU_DECK_DATA _CPUDeck)
    {
        // Serialises the deck into the prefs key and then saves the prefs.
        AppPlayerPrefs.Data.d_DECK_DATA_KEY = azSerializer.Serialize<CPU_DECK_DATA>(_CPUDeck);
        AppPlayerPrefs.SaveData();
    }
}

public class Scene_SystemSetting : SingletonSceneBase<Scene_SystemSetting>
{
    int x = 10;
    int y = 20;
    /// <summary>
    /// Vertical step that each row helper adds to y.
    /// </summary>
    int _row_plus = 20;

    enum ePage
    {
        SYSTEM,
        BATTLE,
        BATTLE2,
        BATTLE_GIMMICK_2_3,
        BATTLE_GIMMICK_2_4,
        BATTLE_GIMMICK_2_5,
        BATTLE_GIMMICK_3_2,
        BATTLE_GIMMICK_3_3,
        BATTLE_GIMMICK_3_4,
        BATTLE_GIMMICK_3_5,
        BATTLE_DEMO,

        BATTLE_CPU_DECK,
        BATTLE_REPLAY,
        BATTLE_PLAYERPREFS,
        NUM,
    }
    public string[] m_ReplayNameList = new string[0];
    private int m_ReplaySelect = -1;
    UnityEngine.Vector2 m_ReplayScroll = new UnityEngine.Vector2(0, 0);
    enum eState
    {
        INIT,
        MAIN,
        LOAD,
        END
    }

    private eState m_State = eState.INIT;

    /// <summary>
    /// INIT moves to MAIN on the first pass and captures the current language. LOAD polls the
    /// server and changes scene once.
    /// </summary>
    protected override void ExecScene()
    {
        switch (m_State)
        {
            case eState.INIT:
                m_State = eState.MAIN;
                m_language = AppManager.Instance.Language;
           break;
            case eState.LOAD:
                if (AppManager.Server.IsTaskEnd())
                {

                    AppManager.Instance.ChangeScene("MenuCube", true);
                    // END falls into the default branch, so the scene change isn't requested again
                    // on later frames.
                    m_State = eState.END;
                }
                break;

            case eState.MAIN:

                break;
            default:
                break;
        }




    }
    private int setup_page;
    /// <summary>
    /// JP until INIT copies the app's language.
    /// </summary>
    private eLanguage m_language = eLanguage.JP;

    private CPU_DECK_DATA m_CPUDeck;

    protected override void Awake()
    {
        m_CPUDeck = CPU_DECK_DATA.Load_DeckData();
    }

    /// <summary>
    /// With _offset set, the value is displayed as _param+1, so a zero-based value reads from 1.
    /// The value label is always drawn at x 160.
    /// </summary>
    public void GUISelectNum(ref int x, ref int y, int _switch_x, string _name, ref int _param, int _min, int _max, bool _offset)
    {
        string val_name;
        if (!_offset){
            val_name = _param.ToString();
        }
        else {
            val_name = (_param+1).ToString();
        }

        GUILayout.BeginArea(GetGuiRect(10, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_name);
        GUILayout.EndArea();
        GUILayout.BeginArea(GetGuiRect(160, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(val_name);
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(290, y, 40, 20));
        if (GUILayout.Button("<"))
        {
            // _max is exclusive: with min 0 and max 5, "<" at 0 gives -1, which wraps to 4.
            _param--;
            if (_param < _min) {
                _param = _max-1;
            }
        }
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(340, y, 40, 20));
        if (GUILayout.Button(">"))
        {
            // With min 0 and max 5, ">" at 4 gives 5, which reaches _max and wraps to 0.
            _param++;
            if (_param >= _max) {
                _param = _min;
            }
        }
        GUILayout.EndArea();

        y += _row_plus;
    }


    /// <summary>
    /// Unlike the row helpers, this draws at the given x and y and leaves y unchanged.
    /// </summary>
    public void GUILabel(int x, int y, string _name)
    {
        GUILayout.BeginArea(GetGuiRect(x, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_name);
        GUILayout.EndArea();
    }

    public void GUIString(ref int x, ref int y, string _name)
    {
        GUILayout.BeginArea(GetGuiRect(10, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_name);
        GUILayout.EndArea();

        y += _row_plus;
    }

    public void GUIIntEdit(ref int x, ref int y, int _edit_x, string _name, ref int _param)
    {
        GUILayout.BeginArea(GetGuiRect(10, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_name);
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(_edit_x, y, 120, 20));
        // Runs on every GUI pass; text that isn't a whole number keeps the last value.
        _param = int.TryParse(GUILayout.TextField(_param.ToString(), 25), out int value) ? value : _param;
        GUILayout.EndArea();

        y += _row_plus;
    }

    public void GUIFloatEdit(ref int x, ref int y, int _edit_x, string _name, ref float _param)
    {
        GUILayout.BeginArea(GetGuiRect(10, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_name);
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(_edit_x, y, 120, 20));
        // float.TryParse uses the current culture, so the decimal separator depends on the device
        // locale; text that isn't a number keeps the last value.
        _param = float.TryParse(GUILayout.TextField(_param.ToString(), 25), out float value) ? value : _param;
        GUILayout.EndArea();

        y += _row_plus;
    }

    public void GUISelectLang(ref int x, ref int y, int _switch_x, string _name)
    {
        GUILayout.BeginArea(GetGuiRect(10, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_name);
        GUILayout.EndArea();

        // Both buttons toggle between JP and EN, so direction doesn't matter; any language other
        // than JP shows the second label and flips to JP.
        string _val_name = ((AppManager.Instance.Language == eLanguage.JP) ? "日本語" : "英語");

        GUILayout.BeginArea(GetGuiRect(_switch_x, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_val_name);
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(290, y, 40, 20));
        if (GUILayout.Button("<"))
        {
            if( AppManager.Instance.Language == eLanguage.JP ){
                AppManager.Instance.Language = eLanguage.EN;
            }
            else {
                AppManager.Instance.Language = eLanguage.JP;
            }

        }
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(340, y, 40, 20));
        if (GUILayout.Button(">"))
        {
            if (AppManager.Instance.Language == eLanguage.JP){
                AppManager.Instance.Language = eLanguage.EN;
            }
            else {
                AppManager.Instance.Language = eLanguage.JP;
            }
        }
        GUILayout.EndArea();

        y += _row_plus;
    }



    /// <summary>
    /// Displays _item[_param+1], falling back to _item[0] when that index is past the end. With
    /// three items, _param 0 shows _item[1], 1 shows _item[2] and 2 shows _item[0].
    /// </summary>
    public void GUISelectDefItem(ref int x, ref int y, int _switch_x, string _name, ref int _param, string[] _item)
    {
        GUILayout.BeginArea(GetGuiRect(10, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_name);
        GUILayout.EndArea();
        string _val_name = _item[0];
        if (_param + 1 < _item.Length){
            _val_name = _item[_param+1];
        }

        GUILayout.BeginArea(GetGuiRect(_switch_x, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_val_name);
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(290, y, 40, 20));
        if (GUILayout.Button("<"))
        {
            // "<" at 0 jumps to _item.Length, which also displays _item[0].
            if (_param == 0){
                _param = _item.Length;
            }
            else{
                _param--;
            }
        }
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(340, y, 40, 20));
        if (GUILayout.Button(">"))
        {
            if (_param == (_item.Length-1)){
                _param = 0;
            }
            else {
                _param++;
            }
        }
        GUILayout.EndArea();

        y += _row_plus;
    }

    /// <summary>
    /// When _param is at or past the item count, a fixed fallback label is shown instead of an
    /// item.
    /// </summary>
    public void GUISelectItem(ref int x, ref int y, int _switch_x, string _name, ref int _param, string[] _item)
    {
        GUILayout.BeginArea(GetGuiRect(10, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_name);
        GUILayout.EndArea();
        string _val_name = "範囲外";
        if (_param < _item.Length)
        {
            _val_name = _item[_param];
        }

        GUILayout.BeginArea(GetGuiRect(_switch_x, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_val_name);
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(290, y, 40, 20));
        if (GUILayout.Button("<"))
        {
            // Wraps in both directions: with three items, "<" at 0 gives 2 and ">" at 2 gives 0.
            if (_param == 0)
            {
                _param = _item.Length-1;
            }
            else
            {
                _param--;
            }
        }
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(340, y, 40, 20));
        if (GUILayout.Button(">"))
        {
            if (_param == (_item.Length - 1))
            {
                _param = 0;
            }
            else
            {
                _param++;
            }
        }
        GUILayout.EndArea();

        y += _row_plus;
    }
    /// <summary>
    /// Both arrows simply invert the flag, so either one toggles TRUE and FALSE.
    /// </summary>
    public void GUISelectTrueFalse(ref int x, ref int y, int _switch_x, string _name, ref bool _param)
    {
        GUILayout.BeginArea(GetGuiRect(10, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_name);
        GUILayout.EndArea();
        var _val_name = "TRUE";
        if (_param){_val_name = "TRUE";}
        if (!_param) {_val_name = "FALSE";}

        GUILayout.BeginArea(GetGuiRect(_switch_x, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_val_name);
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(290, y, 40, 20));
        if (GUILayout.Button("<"))
        {
            if (_param) {_param = false;}
            else        {_param = true;}
        }
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(340, y, 40, 20));
        if (GUILayout.Button(">"))
        {
            if (_param) { _param = false; }
            else { _param = true; }
        }
        GUILayout.EndArea();

        y += _row_plus;
    }


    /// <summary>
    /// Same toggle behaviour as GUISelectTrueFalse, shown as ON and OFF.
    /// </summary>
    public void GUISelectOnOff(ref int x, ref int y, int _switch_x, string _name, ref bool _param)
    {
        GUILayout.BeginArea(GetGuiRect(10, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_name);
        GUILayout.EndArea();
        var _val_name = "ON";
        if (_param) { _val_name = "ON"; }
        if (!_param) {_val_name = "OFF";}

        GUILayout.BeginArea(GetGuiRect(_switch_x, y, AppManager.GUI_SCREEN_SIZE.x, AppManager.GUI_SCREEN_SIZE.y));
        GUILayout.Label(_val_name);
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(290, y, 40, 20));
        if (GUILayout.Button("<"))
        {
            if (_param) {_param = false;}
            else        {_param = true;}
        }
        GUILayout.EndArea();

        GUILayout.BeginArea(GetGuiRect(340, y, 40, 20));
        if (GUILayout.Button(">"))
        {
            if (_param) { _param = false; }
            else        { _param = true; }
        }
        GUILayout.EndArea();

        y += _row_plus;
    }


}
