using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WindowsFormsApp1
{
    /// <summary>
    /// The start values of one page's widget attributes, written as ../out/page&lt;n&gt;.val in the
    /// manner of inisetup. Layout, all numbers little-endian:
    ///   0          uint32 n, the number of values
    ///   4          n uint32 key hashes, Hash_string of "widget.attribute"
    ///   4+4n       n uint32 values: a number masked to 31 bits, or 0x80000000 plus the offset of a
    ///              string in the string area
    ///   4+8n       the string area: GBK strings, each ending in NUL
    /// </summary>
    public class pagesetval
    {
        private List<uint> keys = new List<uint>();
        private List<uint> vals = new List<uint>();
        private MemoryStream strs = new MemoryStream();

        public void addval(string com, string attr, int val)
        {
            keys.Add(DS.getds.Hash_string(com + "." + attr));
            vals.Add((uint)val & 0x7FFFFFFF);
        }
        public void addval(string com, string attr, string val)
        {
            keys.Add(DS.getds.Hash_string(com + "." + attr));
            vals.Add(0x80000000 + (uint)strs.Length);
            byte[] b = Encoding.GetEncoding("GBK").GetBytes(val);
            strs.Write(b, 0, b.Length);
            strs.WriteByte(0);
        }
        public void SaveTofile(string filename)
        {
            using (BinaryWriter bw = new BinaryWriter(File.Create(filename)))
            {
                bw.Write((uint)keys.Count);
                foreach (uint k in keys) bw.Write(k);
                foreach (uint v in vals) bw.Write(v);
                bw.Write(strs.ToArray());
            }
        }
    }
}
