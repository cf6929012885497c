/* LD_PRELOAD helper for the panel stand-in (panel.py --serial): lets Mono's SerialPort open a
 * pseudo-terminal in place of a real serial port. A pty refuses the modem-line ioctls
 * (TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC) that SerialPort.Open issues; when the real call fails
 * for one of them, this answers success (TIOCMGET reports DTR, RTS, CTS, DSR and CD set).
 * Build: gcc -shared -fPIC -o ptyfix.so ptyfix.c -ldl
 * Use:   LD_PRELOAD=/path/ptyfix.so mono Program.exe */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int r;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    r = real(fd, request, arg);
    if (r != -1)
        return r;
    switch (request) {
    case TIOCMGET:
        if (arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
        return 0;
    case TIOCMSET:
    case TIOCMBIS:
    case TIOCMBIC:
        return 0;
    }
    return r;
}
