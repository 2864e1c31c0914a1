/* Stand-in for Windows' WinINet (winInet.dll), which this machine lacks: only
   InternetGetConnectedState, the call that CheckNetWork makes. It sets the LAN flag (2) and
   returns true while a network interface other than loopback is up, else sets 0 and returns
   false. The test build compiles it into libwinInet.so, where Mono finds winInet.dll. */
#include <ifaddrs.h>
#include <net/if.h>

#define INTERNET_CONNECTION_LAN 2

int InternetGetConnectedState(int *flags, int reserved)
{
    struct ifaddrs *list, *entry;
    int up = 0;

    (void)reserved;
    if (getifaddrs(&list) == 0) {
        for (entry = list; entry; entry = entry->ifa_next)
            if ((entry->ifa_flags & IFF_UP) && !(entry->ifa_flags & IFF_LOOPBACK))
                up = 1;
        freeifaddrs(list);
    }
    *flags = up ? INTERNET_CONNECTION_LAN : 0;
    return up;
}
