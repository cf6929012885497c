// Stand-in for the CCWin skin control library, which no package registry serves here. Each control
// is the plain WinForms control it skins, carrying the skin properties that the forms set; the
// skin properties are kept but change nothing on screen. SkinCaptionPanel draws its caption.
using System.Drawing;
using System.Windows.Forms;
using CCWin.SkinClass;

namespace CCWin.SkinClass
{
    public enum RoundStyle { None, All, Left, Right, Top, Bottom, BottomLeft, BottomRight }
    public enum ControlState { Normal, Hover, Pressed, Focused }
}

namespace CCWin.SkinControl
{
    public class SkinToolStrip : ToolStrip
    {
        public Color Arrow { get; set; }
        public Color Back { get; set; }
        public int BackRadius { get; set; }
        public Rectangle BackRectangle { get; set; }
        public Color Base { get; set; }
        public Color BaseFore { get; set; }
        public bool BaseForeAnamorphosis { get; set; }
        public int BaseForeAnamorphosisBorder { get; set; }
        public Color BaseForeAnamorphosisColor { get; set; }
        public Point BaseForeOffset { get; set; }
        public Color BaseHoverFore { get; set; }
        public bool BaseItemAnamorphosis { get; set; }
        public Color BaseItemBorder { get; set; }
        public bool BaseItemBorderShow { get; set; }
        public Image BaseItemDown { get; set; }
        public Color BaseItemHover { get; set; }
        public Image BaseItemMouse { get; set; }
        public Image BaseItemNorml { get; set; }
        public Color BaseItemPressed { get; set; }
        public int BaseItemRadius { get; set; }
        public RoundStyle BaseItemRadiusStyle { get; set; }
        public Color BaseItemSplitter { get; set; }
        public TabControl BindTabControl { get; set; }
        public Color DropDownImageSeparator { get; set; }
        public Color Fore { get; set; }
        public Color HoverFore { get; set; }
        public bool ItemAnamorphosis { get; set; }
        public Color ItemBorder { get; set; }
        public bool ItemBorderShow { get; set; }
        public Color ItemHover { get; set; }
        public Color ItemPressed { get; set; }
        public int ItemRadius { get; set; }
        public RoundStyle ItemRadiusStyle { get; set; }
        public RoundStyle RadiusStyle { get; set; }
        public bool SkinAllColor { get; set; }
        public bool TitleAnamorphosis { get; set; }
        public Color TitleColor { get; set; }
        public int TitleRadius { get; set; }
        public RoundStyle TitleRadiusStyle { get; set; }
    }

    public class SkinButton : Button
    {
        public ControlState ControlState { get; set; }
        public Image DownBack { get; set; }
        public Image MouseBack { get; set; }
        public Image NormlBack { get; set; }
    }

    public class SkinPanel : Panel
    {
        public ControlState ControlState { get; set; }
        public Image DownBack { get; set; }
        public Image MouseBack { get; set; }
        public Image NormlBack { get; set; }
    }

    public class SkinGroupBox : GroupBox
    {
        public Color BorderColor { get; set; }
        public Color RectBackColor { get; set; }
        public RoundStyle RoundStyle { get; set; }
        public Color TitleBorderColor { get; set; }
        public Color TitleRectBackColor { get; set; }
        public RoundStyle TitleRoundStyle { get; set; }
    }

    /// <summary>A panel with its Text as a caption bar along the top.</summary>
    public class SkinCaptionPanel : Panel
    {
        public Font CaptionFont { get; set; } = SystemFonts.DefaultFont;
        public bool ShowBorder { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(SystemBrushes.ControlLight, 0, 0, Width, CaptionFont.Height + 4);
            e.Graphics.DrawString(Text, CaptionFont, SystemBrushes.ControlText, 4, 2);
            if (ShowBorder) e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
        }
    }
}
