/* Stand-in for the modem lines (DTR, RTS, CTS, DSR, CD) of a real serial port, for a pseudo-terminal.
 * Mono's SerialPort.Open sets DTR/RTS through ioctl(TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC); a Linux pty has no
 * modem lines and answers ENOTTY, so Open throws "Inappropriate ioctl for device". Preloaded into a mono process
 * (LD_PRELOAD=libptymodem.so), this ioctl lets those four requests succeed on a pty (lines read as all set) and
 * hands every other request to the C library.  Build: gcc -shared -fPIC -o libptymodem.so ptymodem.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...) = 0;
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        errno = 0;
        result = 0;
    }
    return result;
}
