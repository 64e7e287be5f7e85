/*
 * Produces a fresh random hex token and a lowercase hex MD5 digest of a string; the two members
 * are independent of each other and share no state.
 */
using System.Text;
using System.Security.Cryptography;

namespace PJLinkTEST4common
{
    public class Cls_Authority
    {
        private const byte rndMax = 4;

        // コンストラクタ
        public Cls_Authority()
        {
        }

        /// <summary>
        /// Each read draws four new non-zero bytes, so two reads give different 8-character
        /// strings, e.g. bytes 0A 01 FF 10 give "0a01ff10".
        /// </summary>
        public string StrRandom
        {
            get
            {
                byte[] bytRnd = new byte[rndMax];
                string strRtn = "";

                // 乱数の実行
                RNGCryptoServiceProvider rngCrypto = new RNGCryptoServiceProvider();
                rngCrypto.GetNonZeroBytes(bytRnd);

                // 乱数からランダム文字列作成
                for (int i = 0; i < rndMax; i++)
                {
                    strRtn += bytRnd[i].ToString("x2");
                }

                return strRtn;
            }
        }

        /// <summary>
        /// Hashes the ASCII bytes of str, so non-ASCII characters are replaced before hashing; the
        /// 16-byte digest becomes 32 lowercase hex characters.
        /// </summary>
        public string StrHash(string str)
        {
            byte[] bytBuf;
            string strRtn;

            //md5オブジェクトを作る
            MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();

            //指定した文字列のハッシュ値を計算する
            bytBuf = hasher.ComputeHash(Encoding.ASCII.GetBytes(str));

            // ハッシュ文字列作成
            strRtn = "";
            for (int i = 0; i < bytBuf.GetLength(0); i++)
            {
                strRtn += bytBuf[i].ToString("x2");
            }
            return strRtn;
        }
    }
}
