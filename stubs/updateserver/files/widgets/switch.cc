// Sample widget source served by the update server stand-in (invented script language).
// switch: a two-state toggle; a touch flips state and runs onchange.
int draw()
{
    box(x1, y1, x2, y2, 0xFFFF);
    if (state == 1) {
        ds(x1 + 4, y1 + 4, "开");
    } else {
        ds(x1 + 4, y1 + 4, "关");
    }
    return 0;
}

int touch(int x, int y)
{
    state = 1 - state;
    redraw();
    event(onchange, state);
    return 0;
}
