// Sample widget source served by the update server stand-in (invented script language).
// button: a framed box with a caption; a touch runs onclick and may change the page.
int draw()
{
    if (pic > 0) {
        pic(x1, y1, pic);
    } else {
        box(x1, y1, x2, y2, 0xFFFF);
    }
    if (text == "") {
        ds(x1 + 4, y1 + 4, "按钮文字");
    } else {
        ds(x1 + 4, y1 + 4, text);
    }
    return 0;
}

int touch(int x, int y)
{
    event(onclick, 0);
    if (gopage > 0) {
        loadpage(gopage);
    }
    return 0;
}
