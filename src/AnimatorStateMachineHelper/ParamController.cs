/*
 * Writes Animator parameters when the state this behaviour sits on is entered or left. The list in
 * `parameters` is applied on enter and the list in `parametersOut` on exit, and both go through
 * `changeParameters`. For each entry, `kind` picks the Animator setter. The value comes from one
 * of three places: a literal parsed from `valueStr`, the `boolean` flag, or the current value of
 * another parameter whose name is held in `valueStr`. An entry that fails to parse is logged and
 * skipped, and the rest of the list still runs.
 */
using System.Globalization;
using UnityEngine;

namespace AnimatorStateMachineHelper {
	/// <summary>
	/// ステートへ入った時に AnimatorController のパラメータを変化させる
	/// OnStateEnter に設定する
	/// </summary>
	public class ParamController : StateMachineBehaviour {

		/// <summary>
		/// ステートへ入った時に変化させるパラメータ
		/// </summary>
        [System.Serializable] private struct AnimatorParamKeyValue
        {
            [SerializeField] [Tooltip("Parameterの種別")]
            public AnimatorParamValueKind kind;
            [SerializeField] [Tooltip("変化させるParameter名")]
            public string paramStr;
            [SerializeField] [Tooltip("変化させる値")]
            public string valueStr;
            [SerializeField] [Tooltip("Parameterの種別がBoolだった場合はこっちを使う")]
            public bool boolean;
            /// <summary>
            /// When true, `valueStr` is read as a parameter name of the same kind, and that
            /// parameter's current value is written to `paramStr`. This applies to Float, Int and
            /// Bool only, and for Bool the `boolean` field is then ignored.
            /// </summary>
            [SerializeField]  [Tooltip("Value Strをパラメータの名前として使い、その値をコピー")]
            public bool copyParamByValueStr;
        }
        /// <summary>
        /// Picks which Get/Set pair `changeParameters` calls. Trigger entries ignore `valueStr`,
        /// `boolean` and `copyParamByValueStr`.
        /// </summary>
        public enum AnimatorParamValueKind { Float, Int, Bool, Trigger };


        /// <summary>
        /// Applied in array order by `OnStateEnter`.
        /// </summary>
        [SerializeField] [Tooltip("アニメーション開始時に変化させるパラメータ")]
        AnimatorParamKeyValue[] parameters;

        /// <summary>
        /// Applied in array order by `OnStateExit`.
        /// </summary>
        [SerializeField] [Tooltip("アニメーション終了時に変化させるパラメータ")]
        AnimatorParamKeyValue[] parametersOut;

        /// <summary>
        /// パラメーターを変化させる
        /// </summary>
        /// <param name="animator">アニメーションコンポーネント</param>
        /// <param name="parameters_">変化させるパラメータ</param>
        void changeParameters(Animator animator, AnimatorParamKeyValue[] parameters_)
        {

            // Entries run in array order with no reset between them. If two entries write the same
            // parameter, the later one wins, and a copy entry sees any value written by an earlier
            // entry in the same list.
            foreach (AnimatorParamKeyValue param in parameters_)
            {
                switch (param.kind)
                {
                    case AnimatorParamValueKind.Float:
                        // Copy mode uses no parsing, so a `valueStr` holding a number is treated
                        // as a parameter name here.
                        if (param.copyParamByValueStr)
                        {
                            float f = animator.GetFloat(param.valueStr);
                            animator.SetFloat(param.paramStr, f);
                        }
                        else
                        {
                            float result;
                            // TryParse reads the invariant number format, so a dot decimal
                            // parses on every device. On failure only this entry is skipped and
                            // logged, and the remaining entries still run.
                            if (float.TryParse(param.valueStr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
                            {
                                animator.SetFloat(param.paramStr, result);
                            }
                            else
                            {
                                // The message carries the raw string, the target parameter and the
                                // animator's object name, so a bad Inspector entry can be traced.
                                Debug.LogError("value string parse error [" + param.valueStr + "] (No Float) from param [" + param.paramStr + "] in object [" + animator.name + "]");
                            }
                        }
                        break;
                    case AnimatorParamValueKind.Int:
                        if (param.copyParamByValueStr)
                        {
                            int result = animator.GetInteger(param.valueStr);
                            animator.SetInteger(param.paramStr, result);
                        }
                        else
                        {
                            int result;
                            // This overload parses with `NumberStyles.Integer` in the current
                            // culture, so only whole numbers pass. For example, "12" sets 12,
                            // while "12.0" or "1,000" fails and goes to the log below.
                            if (int.TryParse(param.valueStr, out result))
                            {
                                animator.SetInteger(param.paramStr, result);
                            }
                            else
                            {
                                Debug.LogError("value string parse error [" + param.valueStr + "] (No Int) from param [" + param.paramStr + "] in object [" + animator.name + "]");
                            }

                        }
                        break;
                    case AnimatorParamValueKind.Bool:
                        if (param.copyParamByValueStr)
                        {
                            bool bol = animator.GetBool(param.valueStr);
                            animator.SetBool(param.paramStr, bol);
                        }
                        else
                        {
                            // A literal Bool takes its value from the `boolean` checkbox;
                            // `valueStr` is not read.
                            animator.SetBool(param.paramStr, param.boolean);
                        }
                        break;
                    case AnimatorParamValueKind.Trigger:
                        // Only fires the trigger. No value or copy option is used, and nothing
                        // here resets it.
                        animator.SetTrigger(param.paramStr);
                        break;
                }
            }
        }


        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

            // Runs when the Animator enters this state, before the state's first update.
            changeParameters(animator, this.parameters);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

            // Runs when the Animator leaves this state, so exit values are in place for the next
            // state.
            changeParameters(animator, this.parametersOut);
        }
    }

}
