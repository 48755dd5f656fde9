/*
 * Stand-in for the modem lines (DTR, RTS, CTS, DSR, CD) of the ECG recorder's serial port, when the
 * port is the pseudo-terminal of the recorder stand-in (stubs/recorder/ecg_recorder.py).
 * A pty has no modem lines: ioctl TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC fail with ENOTTY, and Mono's
 * SerialPort.Open (which sets DTR and RTS that way) fails on it. Preloaded into the program
 * (LD_PRELOAD=libptymodem.so), this library answers those four calls on a terminal that refuses
 * them: the lines the program sets are kept per descriptor, and the recorder's side reads as present
 * (CTS, DSR and CD on). Every other call goes to the C library unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

#define MAX_FD 4096
static int lines[MAX_FD];

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list ap;
	void *arg;
	int rc, saved;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	rc = real_ioctl(fd, request, arg);
	if (rc != -1 || (errno != ENOTTY && errno != EINVAL) || fd < 0 || fd >= MAX_FD)
		return rc;
	if (request != TIOCMGET && request != TIOCMSET && request != TIOCMBIS && request != TIOCMBIC)
		return rc;
	saved = errno;
	if (!isatty(fd)) {
		errno = saved;
		return rc;
	}
	switch (request) {
	case TIOCMGET:
		*(int *)arg = lines[fd] | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
		break;
	case TIOCMSET:
		lines[fd] = *(int *)arg & (TIOCM_DTR | TIOCM_RTS);
		break;
	case TIOCMBIS:
		lines[fd] |= *(int *)arg & (TIOCM_DTR | TIOCM_RTS);
		break;
	case TIOCMBIC:
		lines[fd] &= ~*(int *)arg;
		break;
	}
	return 0;
}
