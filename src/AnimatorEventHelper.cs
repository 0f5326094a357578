/*
 * Lets animation events read parameters of the Animator on this object and write values into the
 * Animator of a named child transform. CommandCheckSet and CommandCopyValue take one string, split
 * it on colons, and read each field at the position given by the CHECK_COMMAND or COPY_COMMAND
 * enum. SimpleCopyValue takes only the child name. Every call fetches this object's Animator with
 * GetComponent and finds the target with transform.Find, so nothing is cached between events.
 */
using System.Globalization;
using UnityEngine;

// アニメーションのイベントからアニメーター変数を操作する為のアニメーターイベント受け用のヘルパー
public class AnimatorEventHelper : MonoBehaviour
{
	void noFunc()
	{}

    // aninmator変数の判定を行える内容のコマンド
    private enum CHECK_COMMAND
    {
        CHK_PARAM_TYPE,
        CHK_PARAM_NAME,
        CHK_COMPARE,
        CHECK_VALUE,

        DIST_NODE,

        SET_PARAM_TYPE,
        SET_PARAM_NAME,
        SET_PARAM_VALUE,

        NUM,
    }

    // 型名の文字列がanimator変数のパラメータタイプと一致するかどうか
    private bool IsStringToAnimatorControllerParameterType(AnimatorControllerParameterType type, string type_name)
    {
        switch (type_name)
        {
            case "float": return ((type == AnimatorControllerParameterType.Float) ? true : false);
            case "int"  : return ((type == AnimatorControllerParameterType.Int  ) ? true : false);
            case "bool" : return ((type == AnimatorControllerParameterType.Bool ) ? true : false);
            default: return false;
        }
    }
    // animator変数の指定したパラメータ名のデータが存在するかどうか
    private AnimatorControllerParameter FindParameter(Animator animator, string find_name)
    {
        foreach (AnimatorControllerParameter param in animator.parameters)
        {
            if (param.name == find_name)
            {
                return param;
            }
        }
        return null;
    }

    // コマンドの読みだしと実行
    private void CommandCheckSet(string command_param)
    {
        // 引数をコロンで区切って読みだす
        string[] param    = command_param.Split(':'); // 区切り
        Animator now_anim = GetComponent<Animator>(); // ベースアニメーション

        // dist_anim is null when the child or its Animator is absent. It is used only after a
        // successful check.
        Transform dist_trans = transform.Find(param[(int)CHECK_COMMAND.DIST_NODE]);
        Animator  dist_anim  = (dist_trans==null)? null : dist_trans.GetComponent<Animator>();

        // 判定成功フラグ
        bool isSuccess = false;

        // An unrecognised type or operator leaves isSuccess false, so nothing is written.
        switch (param[(int)CHECK_COMMAND.CHK_PARAM_TYPE])
        {
            // 判定元変数がfloat型の場合
            case "float":
                float     number_float = now_anim.GetFloat(param[(int)CHECK_COMMAND.CHK_PARAM_NAME]);
                // The invariant culture makes "0.5" parse the same under any system locale. The
                // int and bool parses below take no culture argument.
                float compare_float = float.Parse(param[(int)CHECK_COMMAND.CHECK_VALUE], CultureInfo.InvariantCulture);
                switch (param[(int)CHECK_COMMAND.CHK_COMPARE])
                {
                    case "=="  : isSuccess = (number_float == compare_float)? true : false; break;
                    case "!="  : isSuccess = (number_float != compare_float)? true : false; break;
                    case ">="  : isSuccess = (number_float >= compare_float)? true : false; break;
                    case "<="  : isSuccess = (number_float <= compare_float)? true : false; break;
                    case ">"   : isSuccess = (number_float >  compare_float)? true : false; break;
                    case "<"   : isSuccess = (number_float <  compare_float)? true : false; break;
                }
                break;
            // 判定元変数がint型の場合
            case "int":
                int     number_int = now_anim.GetInteger(param[(int)CHECK_COMMAND.CHK_PARAM_NAME]);
                int compare_int = int.Parse(param[(int)CHECK_COMMAND.CHECK_VALUE]);
                switch (param[(int)CHECK_COMMAND.CHK_COMPARE])
                {
                    case "=="  : isSuccess = (number_int == compare_int)? true : false; break;
                    case "!="  : isSuccess = (number_int != compare_int)? true : false; break;
                    case ">="  : isSuccess = (number_int >= compare_int)? true : false; break;
                    case "<="  : isSuccess = (number_int <= compare_int)? true : false; break;
                    case ">"   : isSuccess = (number_int >  compare_int)? true : false; break;
                    case "<"   : isSuccess = (number_int <  compare_int)? true : false; break;
                }
                break;
            // 判定元変数がbool型の場合
            case "bool":
                bool number_bool  = now_anim.GetBool(param[   (int)CHECK_COMMAND.CHK_PARAM_NAME]);
                bool compare_bool = bool.Parse(param[(int)CHECK_COMMAND.CHECK_VALUE]);
                // Only equality operators exist for bool, so ">" or "<" never succeeds here.
                switch (param[(int)CHECK_COMMAND.CHK_COMPARE])
                {
                    case "==" : isSuccess = (number_bool == compare_bool) ? true : false; break;
                    case "!=" : isSuccess = (number_bool != compare_bool) ? true : false; break;
                }
                break;
        }

        // もし判定が成功なら
        if (isSuccess)
        {
            // セット対象のアニメーション変数の更新を行う
            switch (param[(int)CHECK_COMMAND.SET_PARAM_TYPE])
            {
                // 更新先の値がfloat型の場合
                case "float": dist_anim.SetFloat(   param[(int)CHECK_COMMAND.SET_PARAM_NAME], float.Parse(param[(int)CHECK_COMMAND.SET_PARAM_VALUE], CultureInfo.InvariantCulture)); return;
                // 更新先の値がint型の場合
                case "int"  : dist_anim.SetInteger( param[(int)CHECK_COMMAND.SET_PARAM_NAME], int.Parse(  param[(int)CHECK_COMMAND.SET_PARAM_VALUE])); return;
                // 更新先の値がbool型の場合
                case "bool" : dist_anim.SetBool(    param[(int)CHECK_COMMAND.SET_PARAM_NAME], bool.Parse( param[(int)CHECK_COMMAND.SET_PARAM_VALUE])); return;
            }
        }
    }

    // コマンドの内容
    private enum COPY_COMMAND
    {
        GET_PARAM_NAME,

        DIST_NODE,

        SET_PARAM_NAME,

        NUM,
    }

    // 指定したパラメータ名の値をコピー値の対象にセットする
    private void CommandCopyValue(string command_param)
    {
        // 引数をコロンで区切って読みだす
        string[] param    = command_param.Split(':'); // 区切り
        Animator now_anim = GetComponent<Animator>(); // ベースアニメーション
        Transform dist_trans = transform.Find(param[(int)COPY_COMMAND.DIST_NODE]);
        Animator  dist_anim  = (dist_trans==null)? null : dist_trans.GetComponent<Animator>();

        int   num_param = now_anim.parameterCount;
        if (num_param == 0  ) { return; }

        for (int i = 0; i < num_param; i++)
        {
            AnimatorControllerParameter param_info = now_anim.GetParameter(i);

            // コピー対象のパラメータ名と一致しているなら
            if (param_info.name == param[(int)COPY_COMMAND.GET_PARAM_NAME])
            {
                switch (param_info.type)
                {
                    case AnimatorControllerParameterType.Float: dist_anim.SetFloat(param[(int)COPY_COMMAND.SET_PARAM_NAME], now_anim.GetFloat(param_info.name)); break;
                    case AnimatorControllerParameterType.Int  : dist_anim.SetInteger(param[(int)COPY_COMMAND.SET_PARAM_NAME], now_anim.GetInteger(param_info.name)); break;
                    case AnimatorControllerParameterType.Bool : dist_anim.SetBool(param[(int)COPY_COMMAND.SET_PARAM_NAME], now_anim.GetBool(param_info.name)); break;
                }
            }
        }
    }

    // 同名同型の変数があれば、それをすべてコピーして同期を取る
    void SimpleCopyValue(string node_name)
    {
        Animator now_anim  = GetComponent<Animator>();
        Transform dist_trans = transform.Find(node_name);
        Animator  dist_anim  = (dist_trans==null)? null : dist_trans.GetComponent<Animator>();

        int num_nowanim  = now_anim.parameterCount;
        int num_distanim = dist_anim.parameterCount;
        // If either Animator has no parameters, no pair can match, so the method returns early.
        if (num_nowanim == 0 || num_distanim == 0) { return; }

        for (int i=0; i<num_distanim; i++)
        {
            AnimatorControllerParameter param_info_dist = dist_anim.GetParameter(i);

            for (int j=0; j<num_nowanim; j++)
            {
                AnimatorControllerParameter param_info_now = now_anim.GetParameter(j);

                // パラメータ名とパラメータの型が一致しているのなら
                if ((param_info_dist.name == param_info_now.name)
                && (param_info_dist.type == param_info_now.type))
                {
                    switch (param_info_dist.type)
                    {
                        case AnimatorControllerParameterType.Float : dist_anim.SetFloat  (param_info_dist.name, now_anim.GetFloat  (param_info_dist.name)); break;
                        case AnimatorControllerParameterType.Int   : dist_anim.SetInteger(param_info_dist.name, now_anim.GetInteger(param_info_dist.name)); break;
                        case AnimatorControllerParameterType.Bool  : dist_anim.SetBool   (param_info_dist.name, now_anim.GetBool   (param_info_dist.name)); break;
                    }
                }
            }
        }
    }
}
