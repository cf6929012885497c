/*
 * Builds an editable table of source strings with up to four translations each, keyed by a 32-bit
 * hash of each string's GB2312 bytes, and saves it as a compact binary. Loadstring clears the
 * table, gathers source strings from the page binaries and the common-string binary, then overlays
 * translations stored in language.bin by matching hashes, so that order must be kept. savebin lays
 * out a header, one 16-byte record per row and an aligned string pool in the shared rom buffer,
 * using addr as the write cursor. The dm field collects a text log of the strings loaded or
 * written.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.IO;

namespace WindowsFormsApp1
{
    class language
    {
        public System.IO.BinaryWriter bw;

        public DataTable table = new DataTable();
        /// <summary>
        /// Result of the most recent RSTR call; callers read it right after each call.
        /// </summary>
        public string rstr;
        public byte[] combin;
        /// <summary>
        /// Save buffer for savebin; WSTR throws once a string no longer fits in its 256000 bytes.
        /// </summary>
        public byte[] rom = new byte[256000];
        /// <summary>
        /// Next free byte in rom while saving.
        /// </summary>
        public int addr;
        public int[] daddr= new int[5];
        /// <summary>
        /// Entries 1 to 4 hold one byte per language slot, stored at offsets 16, 32, 48 and 64;
        /// entry 0 is not read or written here.
        /// </summary>
        public byte[] qy= new byte[5];

        public string dm = "";
        /// <summary>
        /// Header strings for the four slots, stored at offsets 20, 36, 52 and 68.
        /// </summary>
        public string s1;
        public string s2;
        public string s3;
        public string s4;

        public language()
        {
            // id holds the HashString value of slang; the lang columns are named so initdata and
            // cleardata can build "lang" plus a number.
            table.Columns.Add("id",typeof( uint));
            table.Columns.Add("type",typeof( string));
            table.Columns.Add("slang", typeof(string));
            table.Columns.Add("lang1", typeof(string));
            table.Columns.Add("lang2", typeof(string));
            table.Columns.Add("lang3", typeof(string));
            table.Columns.Add("lang4", typeof(string));
        }
        /// <summary>
        /// Rotates the hash left by 5 bits and XORs in each byte; the two shifts never overlap.
        /// Example "AB": 0x41, then 0x820 ^ 0x42 = 0x862. Null or empty gives 0.
        /// </summary>
        public uint HashString(string s) //GB2312
        {
            if (string.IsNullOrEmpty(s))
                return 0;
            var bytes = Encoding.GetEncoding("GB2312").GetBytes(s);
            uint hash = 0;
            int len = bytes.Length;
            for (int i = 0; i < len; i++)
            {
                var c = bytes[i];
                hash = (hash << 5) ^ (hash >> 27) ^ c;
            }
            return hash;
        }
        /// <summary>
        /// Fills empty cells of column langv with the source text; v must be 1 to 4 or the column
        /// lookup throws.
        /// </summary>
        public void initdata(int v)
        {
            string sx = "lang" + v.ToString();
            foreach (DataRow dt in table.Rows)
            {
 
                if (dt[sx].ToString() == "")
                    dt[sx] = dt["slang"];
            }
        }
        public void cleardata(int v)
        {
            string sx = "lang" + v.ToString();
            foreach (DataRow dt in table.Rows)
            {
                dt[sx]="";
            }
        }
        public void Loadstring()
        {
            table.Clear();
            loadappstring();
            loadcomstring();
            Loadlanguagestring();
        }
        /// <summary>
        /// Identical source strings share an id, so the filter can match several rows and every
        /// match is updated.
        /// </summary>
        public void ChangeVal(uint id,string field,string nval)
        {
            DataRow[] dt = table.Select("id=" + id.ToString());

            foreach (DataRow drow in dt)
            {
                drow[field] = nval;
            }
        }
        public void Loadlanguagestring()
        {
            // Local rom and addr shadow the fields, so loading leaves the save buffer untouched; a
            // missing file leaves rows untranslated.
            if (!File.Exists("../work/language.bin")) return;
            byte[] rom =File.ReadAllBytes("../work/language.bin");
            var n = RD16(rom, 0);
            // Only one byte per slot is saved, so just the low byte of each read value is kept.
            qy[1] = (byte)RD16(rom, 16);
            qy[2] = (byte)RD16(rom, 32);
            qy[3] = (byte)RD16(rom, 48);
            qy[4] = (byte)RD16(rom, 64);
            RSTR(rom, 20);
            s1 = rstr;
            RSTR(rom, 36);
            s2 = rstr;
            RSTR(rom, 52);
            s3 = rstr;
            RSTR(rom, 68);
            s4 = rstr;
            int addr=0;
            uint id=0;
            string sx;
            for (int i = 0; i < n; i++)
            {
                // Record i starts at 80 + i*16; offset +4 holds the word address of the source
                // string, doubled to get its byte offset.
                addr = RD16(rom, 80 + i * 16 + 4);
                RSTR(rom, addr * 2);
 
                // Strings of 0 or 1 character are skipped; otherwise the translations go to every
                // row with the same hash, and a hash with no row is logged as its id alone.
                if (rstr.Length>1)
                {
 
                    id=HashString(rstr);
                    DataRow[] drows = table.Select("id=" + id.ToString());
                    sx = "id:" + id.ToString() ;
                    foreach (DataRow drow in drows)
                    {
                        sx = sx + " [" + drow["slang"]?.ToString() + "]";
                        // Offsets +6, +8, +10 and +12 hold the word addresses of lang1 to lang4.
                        addr = RD16(rom,80+ i * 16 + 6);
                        RSTR(rom, addr * 2);

                        drow["lang1"] = rstr;
                        sx = sx + "lang1:{"+rstr + "}";

                        addr = RD16(rom, 80 + i * 16 + 8);
                        RSTR(rom, addr * 2);
                        drow["lang2"] = rstr;
                        sx = sx + "lang2:{"+rstr + "}";

                        addr = RD16(rom, 80 + i * 16 + 10);
                        RSTR(rom, addr * 2);
                        drow["lang3"] = rstr;
                        sx = sx + "lang3:{"+rstr + "}";

                        addr = RD16(rom, 80 + i * 16 + 12);
                        RSTR(rom, addr * 2);
                        drow["lang4"] = rstr;
                        sx = sx + "lang4:{" + rstr + "}";
                    }

                    dm = dm+sx+"\r\n";
                }
            }


        }

        /// <summary>
        /// Little-endian; bits above the low 16 are dropped.
        /// </summary>
        public void W16(byte[] rom, int pos, int v)
        {
            rom[pos] = (byte)(v & 0xff);
            rom[pos + 1] = (byte)((v >> 8) & 0xff);
        }
        public void W32(byte[] rom, int pos, uint v)
        {
            rom[pos] = (byte)(v & 0xff);
            rom[pos + 1] = (byte)((v >> 8) & 0xff);
            rom[pos + 2] = (byte)((v >> 16) & 0xff);
            rom[pos + 3] = (byte)((v >> 24) & 0xff);
        }
        /// <summary>
        /// Writes the encoded bytes plus a zero terminator and returns the bytes used, so "AB"
        /// returns 3. Throws if offset is outside the array or the bytes and terminator do not fit.
        /// </summary>
        public int WSTR(byte[] data, int offset, string text, Encoding encoding = null)
        {
            if (encoding == null)
                 encoding = Encoding.GetEncoding("GB2312");
            if (offset < 0 || offset >= data.Length)
                throw new ArgumentOutOfRangeException(nameof(offset));

            byte[] bytes = encoding.GetBytes(text);

            if (offset + bytes.Length + 1 > data.Length)
                throw new ArgumentException("数组空间不足");

            Array.Copy(bytes, 0, data, offset, bytes.Length);

            data[offset + bytes.Length] = 0x00; 

            return bytes.Length + 1;         
        }
        private ushort RD16(byte[] b, int pos)
        {
            return (ushort)(b[pos]+ b[pos + 1]*256);
        }

        /// <summary>
        /// Scans to a zero byte or the array end, decodes into rstr and returns the byte count
        /// without the terminator; an empty string gives "" and 0.
        /// </summary>
        private ushort RSTR(byte[] data, int pos)
        {
            int start = pos;
            while (start < data.Length && data[start] != 0) 
            {
                start++;
            }

            if (start == pos) 
            {
                rstr = ""; 
                return 0;
            }

            byte[] bytes = new byte[start - pos];
            Array.Copy(data, pos, bytes, 0, bytes.Length);
            rstr = Encoding.GetEncoding("GB2312").GetString(bytes);
            return (ushort)bytes.Length;
        }

        public void loadappstring()
        {
            string fn;
            // Tries page0 to page255; missing files are skipped and each row's type is "page" plus
            // the number.
            for (int i = 0; i < 256; i++)
            {
                fn = "../work/app1/page" + i.ToString() + ".bin";
                if (File.Exists(fn))
                {
                    loadpagenstring(fn,i);
                }
            }

        }
        public void loadpagenstring(string filename,int n)
        {
            int start;
            int addr=0;
            byte[] rom = File.ReadAllBytes(filename);
 
            // Word at offset 6 gives the string area start in 4-byte units, so start 5 means byte
            // 20.
            start = RD16(rom, 6);

            int ok = 0;
            int retlen=0;

            while (ok == 0)
            {
 
                retlen=RSTR(rom, start * 4 + addr);
                DataRow drow = table.NewRow();
                drow["type"] = "page"+n.ToString();
                drow["id"] = HashString( rstr);
                drow["slang"] = rstr;
                // Only strings over 2 bytes become rows, yet every string, even an empty one,
                // moves the cursor by its length plus the terminator.
                if(retlen>2)
                table.Rows.Add(drow);

                addr = addr + retlen+1;
                if (start * 4 + addr >= rom.Length) ok = 1;

            }
        }

        public void loadcomstring()
        {
            if (!File.Exists("../work/com.bin")) return;
            combin =File.ReadAllBytes("../work/com.bin");
            // com.bin begins with 128 four-byte directory entries.
            if (combin.Length == 0) return;
            for (int i = 0; i < 128; i++)
            {
                loadcomnstring(i);
            }
        }
        public void loadcomnstring(int i)
        {

            // Entry i holds start in 16-byte units and offset in 4-byte units past it; the next
            // entry's start word bounds the block. Example start 2, offset 3: the type name sits
            // at byte 32 and strings begin at 44. A start of 0 marks an unused entry.
            int start = RD16(combin,i*4);
             int offset = RD16(combin, i * 4+2);
            int end = RD16(combin, i * 4 + 4);

            if (start == 0) return;

            string ntype;
 

            int ok = 0;
            int retLen = 0;
            int addr = 0;
            while (ok == 0)
            {
                retLen = RSTR(combin, start * 16);
                ntype = rstr;
                retLen = RSTR(combin, start * 16 + offset * 4+addr);

                DataRow drow = table.NewRow();
                drow["id"] = HashString(rstr);
                drow["slang"] = rstr;
                drow["type"] = ntype;
                // This filter counts characters, while loadpagenstring counts bytes.
                if(rstr.Length>2)
                table.Rows.Add(drow);

                addr = addr + retLen + 1;
                if (start * 16 + offset * 4 + addr >= combin.Length) ok = 1;
                if (start * 16 + offset * 4 + addr >= end*16) ok = 1;
            }



        }
        /// <summary>
        /// Rows whose source has fewer than 2 characters are locked and grayed, matching the
        /// loaders, which skip such strings when applying translations.
        /// </summary>
        public void chkdata(DataGridViewRow row)
        {
            string s = row.Cells["slang"].Value.ToString();
            if (s.Length < 2)
            {
                row.ReadOnly = true;                
                row.DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
            }
        }
        public void savebin()
        {


           int n= table.Rows.Count;
            W16(rom, 0, n);
            // The string pool begins right after the record table; only bytes up to the final
            // cursor are written to the file.
            addr = 80 + n * 16;
            for (int i=1;i<5;i++)
            {
                rom[i * 16] = qy[i];
            }
            WSTR(rom, 20, s1);
            WSTR(rom, 36, s2);
            WSTR(rom, 52, s3);
            WSTR(rom, 68, s4);
            workbin();

            byte[] newrom=new byte[addr];

            for (int i = 0; i < newrom.Length;i++) newrom[i] =rom[i];
            File.WriteAllBytes("../work/language.bin", newrom);

        }

        /// <summary>
        /// Per row: hash at +0, source word address at +4, lang1 to lang4 at +6 to +12, source
        /// character count at +14. Every row writes all five strings, and an empty one still takes
        /// a terminator byte.
        /// </summary>
        private void workbin()
        {

            dm = "";
            string s;
            uint id;
            int pos;
            for (int i=0;i<table.Rows.Count;i++)
            {
                DataRow drow = table.Rows[i];

                s= drow["slang"].ToString();
           
                id = HashString(s);
                W32(rom, 80 + i*16, id);

                pos =wbinstr(s);
                W16(rom, 80 + i * 16+4, pos);

                pos=s.Length;
                W16(rom, 80 + i * 16 + 14, pos);

                s = drow["lang1"].ToString();
                
                pos = wbinstr(s);
                W16(rom, 80 + i * 16 + 6, pos);

                s = drow["lang2"].ToString();
                pos = wbinstr(s);
                W16(rom, 80 + i * 16 + 8, pos);


                s = drow["lang3"].ToString();

                pos = wbinstr(s);
                W16(rom, 80 + i * 16 + 10, pos);

                s = drow["lang4"].ToString();
                pos = wbinstr(s);
                W16(rom, 80 + i * 16 + 12, pos);

            }

        }
        public int wbinstr( string ss)
        {
            // Keeps each string at an even byte so pos / 2 is exact. Example: addr 81 moves to 82,
            // "AB" leaves addr at 85 and returns 41. W16 keeps only 16 bits, so only byte offsets
            // up to 131070 fit.
            if ((addr & 0x01) == 0x01) addr = addr + 1;// 字对齐

            int pos=addr;

            var le = WSTR(rom, addr, ss);
            addr = addr + le;
            dm = dm + "0x" + pos.ToString("X4") + "='" + ss+ "'" + "\r\n";
            return (pos / 2);
        }


    }
}
