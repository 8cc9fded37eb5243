/*
 * Stand-in for the modem lines of a serial port, for running the program against the printer
 * stand-in (printer_standin.py) on a pseudo-terminal. Loaded with LD_PRELOAD into Mono.
 *
 * Mono's SerialPort.Open sets DTR and RTS through TIOCMGET/TIOCMSET, which a pty does not have:
 * the kernel answers ENOTTY and the open fails. Where the real call fails with ENOTTY, these
 * requests succeed instead, TIOCMGET reporting no lines. Every other call is the real one.
 *
 * Build: gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *argp;
    int iResult;

    va_start(args, request);
    argp = va_arg(args, void *);
    va_end(args);

    if (real_ioctl == NULL)
    {
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    }
    iResult = real_ioctl(fd, request, argp);

    if (iResult == -1 && errno == ENOTTY
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && argp != NULL)
        {
            *(int *)argp = 0;
        }
        return 0;
    }
    return iResult;
}
