/* Stands in for the modem-control lines (DTR, RTS, CTS, ...) of a real serial port on the socat pseudo-terminal
 * that the scanner stand-in (scanner.sh) gives the reader. A pty has no such lines: its TIOCMGET/TIOCMSET/TIOCMBIS/
 * TIOCMBIC fail with ENOTTY, and Mono 6.8's SerialPort.Open, which always sets DTR and RTS, then throws
 * "Inappropriate ioctl for device". Loaded with LD_PRELOAD into the process that opens the port, it answers those
 * calls on a pty as a port with no line up; every other call goes to the C library unchanged.
 * Build: gcc -shared -fPIC -o ptyserial.so ptyserial.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int res;
    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl) real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    res = real_ioctl(fd, request, arg);
    if (res == -1 && errno == ENOTTY && isatty(fd) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET) *(int *)arg = 0;
        return 0;
    }
    return res;
}
