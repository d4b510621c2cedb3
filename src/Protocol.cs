/*
 * Downloads the body of a URL with HttpWebRequest and returns it as text decoded from GB2312. Any
 * exception is logged, and whatever text was read up to that point is returned, which may be an
 * empty string.
 */
using System.Text;
using System;
using System.Net;
using System.IO;
using WPFLauncher.Util;

namespace WPFLauncher
{
    public static class Protocol
    {
        public static string GetTextByUrl(string url)
        {
            // 读取字符串到stringbulider
            StringBuilder stringBulder = new StringBuilder();
            try
            {
                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);
                // Closing the response also closes its stream and frees the connection.
                using (HttpWebResponse webResponse = (HttpWebResponse)webrequest.GetResponse())
                {
                    Logger.Default.Debug("Url：" + url );

                    int count = 0;
                    byte[] buf = new byte[4096];
                    Stream st = webResponse.GetResponseStream();
                    // A Decoder keeps its state between calls, so a two-byte character split
                    // across two 4096-byte reads is still joined correctly. The char buffer is
                    // sized for the largest result of one full read.
                    Encoding encoding = Encoding.GetEncoding("gb2312");
                    Decoder decoder = encoding.GetDecoder();
                    char[] chars = new char[encoding.GetMaxCharCount(buf.Length)];

                    do
                    {
                        count = st.Read(buf, 0, buf.Length);
                        if (count != 0)
                        {
                            int charCount = decoder.GetChars(buf, 0, count, chars, 0);
                            stringBulder.Append(chars, 0, charCount);
                        }
                    } while (count > 0);
                }

            }
            catch (Exception e)
            {
                Logger.Default.Debug(e.Message);
            }

            return stringBulder.ToString();
        }

  }
}
