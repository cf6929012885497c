// Sample widget source served by the update server stand-in (invented script language).
// appbase: the application base of every page; it only passes global messages on.
int draw()
{
    return 0;
}

int msg(int id)
{
    event(onmsg, id);
    return 0;
}
