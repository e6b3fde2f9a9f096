/* Stand-in for a real serial port's modem lines, preloaded into the program by stubs/start.
 * Mono's SerialPort asks the port for its modem lines, which a pseudo-terminal (the device
 * stand-in, stubs/foursensor.py) refuses. This wrapper answers those four requests as a serial port
 * with no lines set would, and passes every other ioctl through.
 * Build: gcc -shared -fPIC -o stubs/serialshim.so stubs/serialshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...) {
	static int (*real)(int, unsigned long, void *);
	va_list args;
	va_start(args, request);
	void *arg = va_arg(args, void *);
	va_end(args);
	switch (request) {
	case TIOCMGET:
		*(int *)arg = 0;
		return 0;
	case TIOCMSET:
	case TIOCMBIS:
	case TIOCMBIC:
		return 0;
	}
	if (!real)
		real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
	return real(fd, request, arg);
}
