// Sample widget source served by the update server stand-in (invented script language).
// page: clears the screen or draws the background picture, then runs the load event.
int draw()
{
    if (bpic > 0) {
        pic(x1, y1, bpic);
    } else {
        box(x1, y1, x2, y2, 0);
    }
    return 0;
}

int load()
{
    setdir(dr);
    event(onload, 0);
    return 0;
}
