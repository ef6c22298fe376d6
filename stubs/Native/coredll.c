/* Stand-in for coredll.dll, the Windows CE system library, with only the calls the program makes.
   It plays the handheld's trigger device "TGR1:" (CreateFileW, CloseHandle, and DeviceIoControl
   registering and deregistering trigger consumers) and the consumers' message queues
   (CreateMsgQueue, ReadMsgQueue, CloseMsgQueue). A consumer's queue is the FIFO named after the
   consumer in the folder named by the environment variable TRIGGER_DIR (made when missing); a
   line "down" or "up" written to it presses or releases the trigger, and ReadMsgQueue returns it
   as a TriggerEvent (size, source id, flags) while the consumer is registered. */
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define INVALID_HANDLE_VALUE ((void *)-1)
#define IOCTL_TRIGGER_REGISTER_CONSUMER 0x800D2017
#define IOCTL_TRIGGER_DEREGISTER_CONSUMER 0x800D201B
#define INFINITE 0xFFFFFFFF
#define ERROR_INVALID_HANDLE 6
#define ERROR_TIMEOUT 1460
#define TRIGGER_UP 1
#define TRIGGER_DOWN 2
#define NAME_LEN 256
#define CONSUMERS 32

typedef struct
{
    int fd;
    volatile int closed;
    char name[NAME_LEN];
} Queue;

static char device; /* its address is the handle of "TGR1:" */
static char consumers[CONSUMERS][NAME_LEN];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* UTF-16 from the caller to a C string; names are plain ASCII. */
static void narrow(const uint16_t *wide, size_t length, char *name)
{
    size_t i;
    for (i = 0; i < length && i < NAME_LEN - 1 && wide[i]; i++)
        name[i] = wide[i] < 0x80 ? (char)wide[i] : '_';
    name[i] = 0;
}

static int registered(const char *name)
{
    for (int i = 0; i < CONSUMERS; i++)
        if (!strcmp(consumers[i], name))
            return i;
    return -1;
}

void *CreateFileW(const uint16_t *fileName, uint32_t access, uint32_t share, void *security,
    uint32_t disposition, uint32_t flags, void *templateFile)
{
    char name[NAME_LEN];
    narrow(fileName, NAME_LEN, name);
    return strcmp(name, "TGR1:") ? INVALID_HANDLE_VALUE : &device;
}

int CloseHandle(void *handle)
{
    return handle == &device;
}

/* In: size, consumer type, name length in bytes, name pointer at byte 12. Out: size, result. */
int DeviceIoControl(void *handle, uint32_t code, void *in, uint32_t inSize, void *out,
    uint32_t outSize, uint32_t *bytesReturned, void *overlapped)
{
    uint16_t *wide;
    uint32_t length;
    char name[NAME_LEN];
    int slot, ok;
    if (handle != &device || inSize < 12 + sizeof wide)
        return 0;
    memcpy(&length, (char *)in + 8, 4);
    memcpy(&wide, (char *)in + 12, sizeof wide);
    narrow(wide, length / 2, name);
    pthread_mutex_lock(&lock);
    if (code == IOCTL_TRIGGER_REGISTER_CONSUMER && registered(name) < 0 && (slot = registered("")) >= 0)
        strcpy(consumers[slot], name);
    else if (code == IOCTL_TRIGGER_DEREGISTER_CONSUMER && (slot = registered(name)) >= 0)
        consumers[slot][0] = 0;
    ok = code == IOCTL_TRIGGER_REGISTER_CONSUMER ? registered(name) >= 0 : code == IOCTL_TRIGGER_DEREGISTER_CONSUMER;
    pthread_mutex_unlock(&lock);
    if (ok && outSize >= 8)
    {
        memset((char *)out + 4, 0, 4);
        *bytesReturned = 8;
    }
    return ok;
}

void *CreateMsgQueue(const uint16_t *queueName, void *options)
{
    const char *dir = getenv("TRIGGER_DIR");
    char path[2 * NAME_LEN];
    Queue *queue;
    if (!dir)
        return NULL;
    queue = calloc(1, sizeof *queue);
    narrow(queueName, NAME_LEN, queue->name);
    snprintf(path, sizeof path, "%s/%s", dir, queue->name);
    mkfifo(path, 0666);
    /* Read and write, so the open does not wait for a writer and a writer's close is no end. */
    queue->fd = open(path, O_RDWR);
    if (queue->fd < 0)
    {
        free(queue);
        return NULL;
    }
    return queue;
}

/* Waits in steps of 100 ms, so a queue closed meanwhile ends the read, and the reader frees it.
   A failed read leaves the caller's GetLastError (errno under Mono): ERROR_TIMEOUT when the
   timeout passed, ERROR_INVALID_HANDLE when the queue is closed. */
int ReadMsgQueue(Queue *queue, void *buffer, uint32_t bufferSize, uint32_t *bytesRead,
    uint32_t timeout, uint32_t *flags)
{
    char line[16], c;
    int length = 0;
    uint32_t waited = 0, event[3];
    struct pollfd ready;
    errno = ERROR_INVALID_HANDLE;
    if (!queue)
        return 0;
    ready.fd = queue->fd;
    ready.events = POLLIN;
    for (;;)
    {
        if (queue->closed)
        {
            close(queue->fd);
            free(queue);
            errno = ERROR_INVALID_HANDLE;
            return 0;
        }
        if (poll(&ready, 1, 100) <= 0 || read(queue->fd, &c, 1) != 1)
        {
            if (timeout != INFINITE && (waited += 100) >= timeout)
            {
                errno = ERROR_TIMEOUT;
                return 0;
            }
            continue;
        }
        if (c != '\n')
        {
            if (length < (int)sizeof line - 1)
                line[length++] = c;
            continue;
        }
        line[length] = 0;
        length = 0;
        event[2] = !strcmp(line, "down") ? TRIGGER_DOWN : !strcmp(line, "up") ? TRIGGER_UP : 0;
        pthread_mutex_lock(&lock);
        if (registered(queue->name) < 0)
            event[2] = 0;
        pthread_mutex_unlock(&lock);
        if (!event[2])
            continue;
        event[0] = sizeof event;
        event[1] = 1; /* source: trigger 1 */
        memcpy(buffer, event, bufferSize < sizeof event ? bufferSize : sizeof event);
        *bytesRead = sizeof event;
        *flags = 0;
        return 1;
    }
}

int CloseMsgQueue(Queue *queue)
{
    queue->closed = 1;
    return 1;
}
