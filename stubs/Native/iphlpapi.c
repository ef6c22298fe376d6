/* Stand-in for iphlpapi.dll (the Windows IP helper) with only the call the program makes:
   GetAdaptersInfo answers this machine's first non-loopback network adapter as one 640-byte
   adapter record, of which it fills what the program reads: the address length at byte 400 and
   the hardware (MAC) address at byte 404. A short buffer is answered with the size it needs. */
#include <ifaddrs.h>
#include <net/if.h>
#include <netpacket/packet.h>
#include <stdint.h>
#include <string.h>
#include <sys/socket.h>

#define RECORD_SIZE 640
#define ERROR_BUFFER_OVERFLOW 111
#define ERROR_NO_DATA 232

int GetAdaptersInfo(unsigned char *info, uint32_t *size)
{
    struct ifaddrs *list, *adapter;
    int result = ERROR_NO_DATA;
    if (!info || *size < RECORD_SIZE)
    {
        *size = RECORD_SIZE;
        return ERROR_BUFFER_OVERFLOW;
    }
    if (getifaddrs(&list))
        return ERROR_NO_DATA;
    for (adapter = list; adapter; adapter = adapter->ifa_next)
    {
        struct sockaddr_ll *link = (struct sockaddr_ll *)adapter->ifa_addr;
        uint32_t length;
        if (!link || link->sll_family != AF_PACKET || (adapter->ifa_flags & IFF_LOOPBACK) || !link->sll_halen)
            continue;
        length = link->sll_halen;
        memset(info, 0, RECORD_SIZE);
        memcpy(info + 400, &length, 4);
        memcpy(info + 404, link->sll_addr, length);
        result = 0;
        break;
    }
    freeifaddrs(list);
    return result;
}
