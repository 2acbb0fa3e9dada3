/* Stand-in for the modem lines of the USB interface's serial chip (see README).
   Mono's SerialPort.Open sets and reads the modem lines (DTR, RTS...), which a
   pseudo-terminal does not have: when one of those four ioctls fails, it answers 0
   instead. Loaded with LD_PRELOAD by stubs/start and by the tests. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
  static int (*real_ioctl)(int, unsigned long, ...);
  va_list args;
  va_start(args, request);
  void *arg = va_arg(args, void *);
  va_end(args);
  if (!real_ioctl)
    real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
  int result = real_ioctl(fd, request, arg);
  if (result != 0 && (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET || request == TIOCMGET))
  {
    if (request == TIOCMGET)
      *(int *)arg = 0;
    return 0;
  }
  return result;
}
