using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace WindowsFormsApp1
{
    /// <summary>
    /// Reads a widget's attribute table (&lt;class&gt;.ini of the widget package): fixed records of
    /// 256 bytes, one per attribute, back to back with no header. Texts are GBK, NUL-padded; val is
    /// a little-endian int32.
    ///   0..31    name
    ///   32       type: 0 number, 1 text, 4 event
    ///   33       fs: 0 plain, 4 picture id, 11 event, 12 page choice
    ///   34..35   0
    ///   36..39   val, the number default
    ///   40..103  valstr, the text default
    ///   104..167 sm, the description
    ///   168..255 fsv, the "number:text;…" list of a list attribute, or empty
    /// </summary>
    public class ComAttribute
    {
        public int length = 256;
        private byte[] data;

        public void OpenBinFile(string filename)
        {
            data = File.ReadAllBytes(filename);
        }
        public JObject GetObj(int offset)
        {
            return new JObject
            {
                ["name"] = Str(offset, 32),
                ["type"] = data[offset + 32],
                ["fs"] = data[offset + 33],
                ["val"] = BitConverter.ToInt32(data, offset + 36),
                ["valstr"] = Str(offset + 40, 64),
                ["sm"] = Str(offset + 104, 64),
                ["fsv"] = Str(offset + 168, 88)
            };
        }
        private string Str(int offset, int len)
        {
            int end = Array.IndexOf(data, (byte)0, offset, len);
            if (end < 0) end = offset + len;
            return Encoding.GetEncoding("GBK").GetString(data, offset, end - offset);
        }
        public void CloseBinFile()
        {
            data = null;
        }
    }
}
