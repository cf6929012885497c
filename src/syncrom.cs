/*
 * Finds which 4 KB pages of a ROM image differ from checksums given as text. LoadData parses
 * per-page values into crc and crc2 and sets model. After OpenRom opens rom.bin, WorkData
 * recomputes each page in startpg..endpg-1, flags mismatches in st, and GetNextPg returns the
 * first flagged page. GetFirVer separately loads a firmware file into wfrom, padded with 0xFF to
 * whole pages, which Getfir4K and getfircrc read by page. getfircrc and GetCrc compute the same
 * sum-plus-xor checksum, one over wfrom and one over rom.bin.
 */
using System;
using System.IO.Ports;
using System.IO;
namespace WindowsFormsApp1
{
    public class syncrom
    {
        public const int MAX_Flushpage = 5120;
        public UInt16 startpg;   //起始页            
        public UInt16 endpg;     //起始止页
        /// <summary>
        /// Expected per-page checksums from LoadData; crc2 stays 0 when a page has no second value,
        /// and WorkData then skips the second check.
        /// </summary>
        public uint[] crc = new uint[MAX_Flushpage];  //计算出来的crc
        public uint[] crc2 = new uint[MAX_Flushpage];  //计算出来的crc  
        /// <summary>
        /// Filled by GetCrc with the checksum computed from rom.bin.
        /// </summary>
        public uint[] romcrc = new uint[MAX_Flushpage];  //记录RomDB里面各页的crc
        public byte[] st=new byte[MAX_Flushpage];  //记录各页状况   0-相同，1-不同
        public int dqpg; //当前工作页
        public String phd;
        public uint phdhex;
        public uint romver;
        public byte[] frbin;  //固件bin   

        /// <summary>
        /// LoadData sets this to 1, 2 or 3 according to the format of the last entry it parsed, and
        /// WorkData picks its checks by it. With any other value, WorkData flags no pages.
        /// </summary>
        public int model;   //0-只读状态   1-写操作

        public BinaryReader reader; //rom.bin

        public byte[] wfrom;  //数据空间  步长4KB

        public syncrom()
        {
            for (int i = 0; i < MAX_Flushpage; i++)
                st[i] = 0;
           
        }
        //打开ROMdb
        public void OpenRom()
        {
            // The path is relative to the working directory; the reader stays open for Get4K,
            // GetCrc, GetCrc2 and GetCrc3 until CloseRom.
            reader = new BinaryReader(File.OpenRead("..\\out\\rom.bin"));
        }
        //关闭ROM db
        public void CloseRom()
        {
            reader.Close();
        }
        //打开bin
        public void GetFirVer()
        {
            BinaryReader tr = new BinaryReader(File.OpenRead("firmware"+DS.getds.gjwb+".bin"));
            // Skips four bytes, then reads two little-endian words: a tag whose low two bytes
            // become the two characters of phd, and a version.
            tr.BaseStream.Seek(4, SeekOrigin.Begin);
            phdhex = tr.ReadUInt32();
            romver = tr.ReadUInt32();
            phd = ((char)(phdhex & 0xff)).ToString() + ((char)(phdhex >> 8 & 0xff)).ToString();
            // The firmware body starts at offset 256, and at most 256 KB of it is read.
            tr.BaseStream.Seek(256, SeekOrigin.Begin);
            frbin = tr.ReadBytes(256 * 1024);   //fir.bin.取数据
            tr.Close();   //关闭bin
            int count; //4K块
            count = frbin.Length / (1024 * 4);
            // Rounds up to whole pages. For example, 10000 bytes gives 2 full pages plus a
            // remainder, so 3 pages and a 12288-byte buffer whose last 2288 bytes stay 0xFF.
            if (frbin.Length > count * 4096) count++;  //剩下还有数据，增加块，增满数据
            wfrom = new byte[count * 4096];   //不够部分补FF
            for (int i = 0; i < wfrom.Length; i++)
                wfrom[i] = 0xff;   //全FF
            //将bin文件写入wfrom  byte[]空间
            for (int i = 0; i < frbin.Length; i++) wfrom[i] = frbin[i];
        }
        //取固件的pg页
        public byte[] Getfir4K(int pg)
        {
            byte[] t = new byte[4096];
            int mm = pg * 4096;
            // pg must be below wfrom.Length / 4096, or the copy runs past the buffer.
            for (int i = 0; i < 4096; i++) t[i] = wfrom[mm + i];
            return t;
        }
        //取pg页的Crc
        public uint getfircrc(int pg)
        {
            int i;
            uint f=0;
            uint sum =0;
            int mm = pg * 4096;  //数据空间  步长4KB
            for (i = 0; i < 1024; i++)
            {
                // Builds each 32-bit word little-endian by hand, so the value matches what
                // BinaryReader.ReadUInt32 gives in GetCrc.
                uint v = wfrom[mm + i * 4];
                v |= (uint)wfrom[mm + i * 4 + 1] << 8;
                v |= (uint)wfrom[mm + i * 4 + 2] << 16;
                v |= (uint)wfrom[mm + i * 4 + 3] << 24;
                f ^= v;
                sum += v;
            }
            // The result is xor plus sum, kept to 30 bits. For a page of all 0xFF, the xor of 1024
            // equal words is 0 and the sum wraps to 0xFFFFFC00, so the result is 0x3FFFFC00.
            f += sum;
            f &= 0x3fffffff;
            return f;
        }



        //由lua获取rom.db各页的CRC
        public void LoadData(string s)
        {
            if (s.Length < 3) return;
            // Drops the first and last character, then reads '|'-separated "page:value" entries in
            // hex. For example, "[1A:3F00-12|]" sets crc[26]=0x3F00, crc2[26]=0x12 and model 2.
            s = s.Substring(1, s.Length - 2);
            string[] vs;
            UInt16 ukp;
            uint uvv;
            String[] s2 = s.Split('|');
            for (int i = 0; i < s2.Length; i++)
            {
                if (s2[i] != "")//是不是最后一个               
                {
                    String[] kp=s2[i].Split(':');
                    if(kp.Length==2)
                    {
                        ukp = Convert.ToUInt16(kp[0],16);
                        // Only pages below 4096 are stored, although the arrays hold 5120.
                        if (ukp < 4096)
                        {
                            // The separator has to follow at least one character; '-' selects
                            // GetCrc2 and '_' selects GetCrc3 as the second check.
                            if (kp[1].IndexOf('-')>0)
                            {
                                vs = kp[1].Split('-');
                                uvv = Convert.ToUInt32(vs[0], 16);
                                crc[ukp] = uvv;
                                uvv = Convert.ToUInt32(vs[1], 16);
                                crc2[ukp] = uvv;
                                model = 2;
                            }else if (kp[1].IndexOf('_') > 0)
                            {
                                vs = kp[1].Split('_');
                                uvv = Convert.ToUInt32(vs[0], 16);
                                crc[ukp] = uvv;
                                uvv = Convert.ToUInt32(vs[1], 16);
                                crc2[ukp] = uvv;
                                model = 3;
                            }
                            else
                            {
                                uvv = Convert.ToUInt32(kp[1], 16);
                                crc[ukp] = uvv;
                                crc2[ukp] = 0;
                                model = 1;
                            }
                        }
                    }
                }
            }
        }

        //取pg页的数据
        public Byte[] Get4K(UInt16 pg)
        {
            // Near the end of the file ReadBytes can return fewer than 4096 bytes.
            reader.BaseStream.Seek(pg * 4096, SeekOrigin.Begin);
            Byte[] t = reader.ReadBytes(4096);
            return t;
        }
        //计算pg页的crc
        public uint GetCrc(UInt16 pg)
        {
            int i;
            uint f=0;
            uint sum=0;
            int mm = pg * 4096;  //数据空间  步长4KB
            reader.BaseStream.Seek(mm, SeekOrigin.Begin);
            for (i = 0; i < 1024; i++)
            {
                uint v = reader.ReadUInt32();
                f ^= v;
                sum += v;
            }
            f += sum;
            f &= 0x3fffffff;
            // Stores the result in romcrc as well as returning it.
            romcrc[pg] = f;
            return f;
        }
        //计算pg页的crc2
        public uint GetCrc2(UInt16 pg)
        {
            uint t=0;
            UInt16 s=0;
            int mm = pg * 4096;  //数据空间  步长4KB
            reader.BaseStream.Seek(mm, SeekOrigin.Begin);
            
            byte v;
            Byte[] bs=reader.ReadBytes(4096);
            // A short page returns 0, the same value WorkData treats as "no second checksum".
            if (bs.Length != 4096) return 0;
            for (s = 0; s < 4096; s++)
            {
                v = bs[s];
                // Rotates t left by 5 bits and xors in the byte. For bytes 1, 2 this gives t=1,
                // then 32^2 = 34.
                t = (t << 5) ^ (t >> (32 - 5)) ^ (v);
            }
            return t;
        }
        //计算pg页的crc3
        public uint GetCrc3(UInt16 pg)
        {
            uint t=0;
            UInt16 s=0;
            int mm = pg * 4096;  //数据空间  步长4KB
            reader.BaseStream.Seek(mm, SeekOrigin.Begin);
            byte v;
            Byte[] bs=reader.ReadBytes(4096);
            if (bs.Length != 4096) return 0;
            for (s = 0; s < 4096; s++)
            {
                v = bs[s];
                // Same as GetCrc2 but adds the byte index after each step. For bytes 1, 2 this
                // gives 1, then (32^2)+1 = 35.
                t = ((t << 5) ^ (t >> (32 - 5)) ^ (v)) + s;
            }
            return t;
        }
        //比较数据
        public void WorkData()
        {
            // Clears every flag first, so pages outside startpg..endpg-1 always read as equal
            // afterwards.
            for (int i = 0; i < MAX_Flushpage; i++) st[i] = 0;
            // endpg is exclusive. LoadData must have filled crc and OpenRom must have opened the
            // reader before this loop runs.
            for (int p = startpg; p < endpg; p++)
            {
                switch (model)
                {
                    case 1:
                        if (crc[p] != GetCrc((UInt16)p)) st[p] = 1;
                        break;
                    case 2:
                        if (crc[p] != GetCrc((UInt16)p)) st[p] = 1;
                        if (crc2[p] != 0) if (crc2[p] != GetCrc2((UInt16)p))
                            {
                                st[p] = 1;
                            }
                        break;
                    case 3:
                        if (crc[p] != GetCrc((UInt16)p)) st[p] = 1;
                        if (crc2[p] != 0) if (crc2[p] != GetCrc3((UInt16)p))
                            {
                                st[p] = 1;
                            }
                        break;
                }
            }
        }
        public int GetNextPg()
        {
            // Returns the first page flagged by the last WorkData, or -1 when none is.
            for (int p = startpg; p < endpg; p++)
            {
                if (st[p] == 1) return p;
            }
            return -1;
        }
    }
}
