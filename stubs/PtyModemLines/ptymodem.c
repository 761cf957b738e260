/*
 * Stand-in for the modem lines (DTR/RTS) of a serial port when the port is a pseudo-terminal (not the
 * product's code). Mono's SerialPort.Open sets DTR/RTS through MonoPosixHelper's set_signal, which fails
 * with "Inappropriate ioctl for device" on a Linux pty (ENOTTY; Mono only lets EINVAL through). This is
 * Mono's set_signal with ENOTTY let through as well. PtyModemLines.cs beside it builds it with gcc and maps
 * MonoPosixHelper:set_signal to it (mono_dllmap_insert) before a driver opens COM<n>.
 */
#include <errno.h>
#include <sys/ioctl.h>

/* Mono's SerialSignal: Cd = 1, Cts = 2, Dsr = 4, Dtr = 8, Rts = 16 */
static int signal_code(int signal)
{
    switch (signal) {
    case 1: return TIOCM_CAR;
    case 2: return TIOCM_CTS;
    case 4: return TIOCM_DSR;
    case 8: return TIOCM_DTR;
    case 16: return TIOCM_RTS;
    default: return 0;
    }
}

int set_signal(int fd, int signal, int value)
{
    int signals, expected = signal_code(signal);
    if (ioctl(fd, TIOCMGET, &signals) == -1)
        return (errno == EINVAL || errno == ENOTTY) ? 1 : -1; /* pseudo-terminal: no modem lines */
    if (((signals & expected) != 0) == (value != 0))
        return 1;
    signals = value ? (signals | expected) : (signals & ~expected);
    return ioctl(fd, TIOCMSET, &signals) == -1 ? -1 : 1;
}
