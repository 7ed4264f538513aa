/*
 * Stand-in for the Windows IP Helper calls the service makes (AddIPAddress, DeleteIPAddress,
 * CreateIpForwardEntry, DeleteIpForwardEntry), for running it on Linux. Addresses and routes are
 * kept in memory only; nothing on this machine changes. Each call is said on stderr with dotted
 * addresses and the interface index, and returns a Windows code: 0 done, 52 address exists,
 * 87 unknown context, 1168 route not found, 5010 route exists.
 * Build: gcc -shared -fPIC -o libiphlpapi.so iphlpapi.c (and libiphlpapi.dll.so beside it).
 */
#include <arpa/inet.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

#define NO_ERROR 0
#define ERROR_DUP_DOMAINNAME 52
#define ERROR_INVALID_PARAMETER 87
#define ERROR_NOT_FOUND 1168
#define ERROR_OBJECT_ALREADY_EXISTS 5010

/* The row the service passes: destination, mask, policy, next hop, interface index, then the rest. */
typedef struct {
    uint32_t dest, mask, policy, next_hop, if_index, type, proto, age, next_hop_as, metric[5];
} forward_row;

typedef struct address {
    intptr_t context;
    uint32_t addr, mask;
    int32_t if_index;
    struct address *next;
} address;

typedef struct route {
    forward_row row;
    struct route *next;
} route;

static address *addresses;
static route *routes;
static intptr_t last_context;

static const char *dotted(uint32_t addr, char *text)
{
    return inet_ntop(AF_INET, &addr, text, INET_ADDRSTRLEN);
}

static void say_address(const char *call, const address *entry, int code)
{
    char addr[INET_ADDRSTRLEN], mask[INET_ADDRSTRLEN];
    fprintf(stderr, "iphlpapi: %s address %s mask %s if_index %d -> %d\n", call, dotted(entry->addr, addr),
            dotted(entry->mask, mask), entry->if_index, code);
}

static void say_route(const char *call, const forward_row *row, int code)
{
    char dest[INET_ADDRSTRLEN], mask[INET_ADDRSTRLEN], next_hop[INET_ADDRSTRLEN];
    fprintf(stderr, "iphlpapi: %s destination %s mask %s gateway %s if_index %u -> %d\n", call,
            dotted(row->dest, dest), dotted(row->mask, mask), dotted(row->next_hop, next_hop), row->if_index, code);
}

int AddIPAddress(uint32_t addr, uint32_t mask, int32_t if_index, intptr_t *context, intptr_t *instance)
{
    for (address *present = addresses; present; present = present->next)
        if (present->addr == addr) {
            address refused = { 0, addr, mask, if_index, NULL };
            say_address("AddIPAddress", &refused, ERROR_DUP_DOMAINNAME);
            return ERROR_DUP_DOMAINNAME;
        }
    address *entry = malloc(sizeof *entry);
    *entry = (address){ ++last_context, addr, mask, if_index, addresses };
    addresses = entry;
    *context = *instance = entry->context;
    say_address("AddIPAddress", entry, NO_ERROR);
    return NO_ERROR;
}

int DeleteIPAddress(intptr_t context)
{
    for (address **link = &addresses; *link; link = &(*link)->next) {
        address *entry = *link;
        if (entry->context == context) {
            *link = entry->next;
            say_address("DeleteIPAddress", entry, NO_ERROR);
            free(entry);
            return NO_ERROR;
        }
    }
    fprintf(stderr, "iphlpapi: DeleteIPAddress context %ld -> %d\n", (long)context, ERROR_INVALID_PARAMETER);
    return ERROR_INVALID_PARAMETER;
}

static route **find_route(const forward_row *row)
{
    route **link = &routes;
    while (*link && !((*link)->row.dest == row->dest && (*link)->row.mask == row->mask &&
                      (*link)->row.next_hop == row->next_hop && (*link)->row.if_index == row->if_index))
        link = &(*link)->next;
    return link;
}

int CreateIpForwardEntry(const forward_row *row)
{
    int code = ERROR_OBJECT_ALREADY_EXISTS;
    if (!*find_route(row)) {
        route *entry = malloc(sizeof *entry);
        *entry = (route){ *row, routes };
        routes = entry;
        code = NO_ERROR;
    }
    say_route("CreateIpForwardEntry", row, code);
    return code;
}

int DeleteIpForwardEntry(const forward_row *row)
{
    int code = ERROR_NOT_FOUND;
    route **link = find_route(row);
    if (*link) {
        route *entry = *link;
        *link = entry->next;
        free(entry);
        code = NO_ERROR;
    }
    say_route("DeleteIpForwardEntry", row, code);
    return code;
}
