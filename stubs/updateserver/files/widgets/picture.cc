// Sample widget source served by the update server stand-in (invented script language).
// picture: shows one picture from the project's picture list.
int draw()
{
    if (pic > 0) {
        pic(x1, y1, pic);
    } else {
        box(x1, y1, x2, y2, 0x8410);
        ds(x1 + 2, y1 + 2, "无图片");
    }
    return 0;
}
