namespace WindowsFormsApp1
{
    /// <summary>
    /// One index entry of pic.bin. A struct, since makepic fills the fields of pidx[js] in place.
    /// </summary>
    public struct picidx
    {
        public ushort h, w;
        public uint hash1, hash2;
        public byte t;
        public int isk;
        public uint addr;
    }

    /// <summary>
    /// The selected picture as the picture library's property grid shows it: tc is the transparent
    /// colour, mode the type t (0 plain, 2 JPEG, 3 video, 128 and up with a transparent colour),
    /// isk 1 to store it 4 KB aligned, idx its row in the list.
    /// </summary>
    public class picdata
    {
        public string filename { get; set; }
        public short w { get; set; }
        public short h { get; set; }
        public int tc { get; set; }
        public short isk { get; set; }
        public byte mode { get; set; }
        public int idx { get; set; }
    }
}
