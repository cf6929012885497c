// Sample widget source served by the update server stand-in (invented script language).
// text: one line of text in a box, left, centred or right aligned.
int draw()
{
    int w = strwidth(text);
    int x = x1;
    if (align == 1) x = (x1 + x2 - w) / 2;
    if (align == 2) x = x2 - w;
    color(color);
    ds(x, y1, text);
    return 0;
}

int settext(char *s)
{
    text = s;
    redraw();
    return 0;
}
