/*
 * Converts a pair of numbers into the two-character input code and back.
 */
namespace PJLinkTEST4common
{
    /// <summary>
    /// PJLinkのinput番号の変数を格納して変換する静的メソッド。
    /// </summary>
    public static class Cls_InputNumber
    {

        // GUIの値でinput番地x'を格納
        public static string convGuiNum2InputNum(int p1, int p2)
        {
            // The first number becomes one digit and the second a digit or, from 10 up, an
            // uppercase letter, e.g. (3, 12) gives "3C".
            return string.Format("{0}{1}", (char)(p1 + '0'), (char)(p2 >= 10 ? p2 + 'A' - 10 : p2 + '0'));
        }

        // input番地x'を格納
        public static void convInputNum2GuiNum(string param, out int p1, out int p2)
        {
            // 数首が0~9の場合
            char _num = param[0];
            // param needs at least two characters; a non-digit first character leaves p1 at 0, and
            // the second accepts either letter case, so "3c" gives 3 and 12.
            p1 = 0;
            if ('0' <= _num && _num <= '9') p1 = _num - '0';

            _num = param[1];
            p2 = 0;
            if ('0' <= _num && _num <= '9')
            {
                p2 = _num - '0';
            }
            else if ('A' <= _num && _num <= 'Z')
            {
                p2 = _num - 'A' + 10;
            }
            else if ('a' <= _num && _num <= 'z')
            {
                p2 = _num - 'a' + 10;
            }
        }
    }
}
