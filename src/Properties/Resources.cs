using System.Drawing;

namespace ralrelor.Properties
{
    /// <summary>
    /// The design window's toolbar images. The artwork is missing, so each is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap 未标题_2 => new Bitmap(16, 16);
        internal static Bitmap 刷新__2_ => new Bitmap(16, 16);
        internal static Bitmap copy => new Bitmap(16, 16);
    }
}
