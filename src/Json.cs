/*
 * Reformats a JSON string for logging by scanning its characters once and adding line breaks and
 * four spaces of indentation per nesting level, without parsing it.
 */
using System.Text;

/// <summary>
/// テキストを整形するクラス.
/// </summary>
public class Json {
    public static string ToReadable(string json) {
        // null チェック.
        if (string.IsNullOrEmpty(json)) {
            return json;
		}

        int i = 0;
        int level = 0;
        // An even count means the scan is outside a string literal, so brackets and commas inside
        // string values are left untouched.
        int indexQutote = 0;
        int adjust = -1;
        StringBuilder sb = new StringBuilder();

        int holdPoint = 0;
        do {
            // JSON文字列に対して、文字を1個ずつ走査する.
            // まず「"」のエスケープを調査する。
            // 「\"」は文字列のなかに、ダブルクオートがあったと判定する.
            if (i > 0 && json[i] == '"' && json[i - 1] != '\\') {
                indexQutote++;
            }
            // クォート中じゃなければ、特定すべき記号が来た場合、改行する。
            // 記号の後処理として、尻尾を加える(後処理)
            if (indexQutote % 2 == 0) {
                if (json[i] == '{' || json[i] == '[') {
                    level++;
                    adjust = 1;
                }
                else if (json[i] == '}' || json[i] == ']') {
                    level--;
                    adjust = 0;
                }
                // ","は例外.
                else if (json.Length > i && json[i] == ',' && json[i + 1] == '"') {
                    adjust = 1;
                }
                // adjust decides where the break falls: 1 keeps an opening bracket or comma on the
                // current line, and 0 pushes a closing bracket to the next line. For example,
                // {"a":1} becomes three lines: {, an indented "a":1, and }.
                if (adjust >= 0) {
                    sb.AppendLine(json.Substring(holdPoint, i + adjust - holdPoint));
                    sb.Append(new string(' ', level * 4));
                    holdPoint = i + adjust;
                    adjust = -1;
                }
            }
            i++;
        } while (json.Length > i);

        // 終了記号以降の文字を足す.
        sb.Append(json.Substring(holdPoint));
        return sb.ToString();
    }
}
