/* Stand-in for PS2Conn.dll, the reader maker's native library for a card reader on the PS/2
   keyboard port (a device), built into libPS2Conn.so. The reader is attached while the environment
   variable PS2CONN_SWIPES names an existing file, the card slot: each line appended to it after
   Open is one swipe. Commands are answered as reader.c says. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include "reader.h"

static pthread_mutex_t mutex = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t closed = PTHREAD_COND_INITIALIZER;
static unsigned session, sessions;  /* session is 0 while closed */
static char swipes[4096];
static long swipes_read;           /* bytes of the swipe file already taken */
static unsigned char answer[256];
static int answer_length;

int Open(const char *name)
{
    const char *path = getenv("PS2CONN_SWIPES");
    struct stat st;

    (void)name;
    if (path == NULL || stat(path, &st) != 0 || strlen(path) >= sizeof swipes)
        return 0;
    pthread_mutex_lock(&mutex);
    session = ++sessions;
    strcpy(swipes, path);
    swipes_read = st.st_size;
    answer_length = 0;
    pthread_mutex_unlock(&mutex);
    return 1;
}

void Close(void)
{
    pthread_mutex_lock(&mutex);
    session = 0;
    pthread_cond_broadcast(&closed);
    pthread_mutex_unlock(&mutex);
}

/* Takes the next whole line of the swipe file into buffer, without its newline; -1 if none. */
static int next_swipe(unsigned char *buffer, int limit)
{
    FILE *file = fopen(swipes, "rb");
    int c, n = 0;
    long taken = 0;

    if (file == NULL || fseek(file, swipes_read, SEEK_SET) != 0) {
        if (file != NULL)
            fclose(file);
        return -1;
    }
    while ((c = getc(file)) != EOF) {
        taken++;
        if (c == '\n') {
            fclose(file);
            swipes_read += taken;
            return n;
        }
        if (n < limit)
            buffer[n++] = (unsigned char)c;
    }
    fclose(file);
    return -1;
}

static struct timespec later(struct timespec t, long long milliseconds)
{
    t.tv_sec += milliseconds / 1000;
    t.tv_nsec += (milliseconds % 1000) * 1000000;
    if (t.tv_nsec >= 1000000000) {
        t.tv_sec++;
        t.tv_nsec -= 1000000000;
    }
    return t;
}

static int before(struct timespec a, struct timespec b)
{
    return a.tv_sec < b.tv_sec || (a.tv_sec == b.tv_sec && a.tv_nsec < b.tv_nsec);
}

int Read(unsigned char *buffer, int limit, long long timeout)
{
    struct timespec now, deadline, tick;
    unsigned mine;
    int n = 0;

    pthread_mutex_lock(&mutex);
    mine = session;
    if (mine != 0 && answer_length > 0) {
        n = answer_length < limit ? answer_length : limit;
        memcpy(buffer, answer, n);
        answer_length = 0;
        pthread_mutex_unlock(&mutex);
        return n;
    }
    clock_gettime(CLOCK_REALTIME, &now);
    deadline = later(now, timeout);
    /* Waits for a swipe, looking at the file every 50 ms, until the timeout or a Close. */
    while (mine != 0 && session == mine && (n = next_swipe(buffer, limit)) <= 0) {
        n = 0;
        clock_gettime(CLOCK_REALTIME, &now);
        if (!before(now, deadline))
            break;
        tick = later(now, 50);
        pthread_cond_timedwait(&closed, &mutex, before(tick, deadline) ? &tick : &deadline);
    }
    pthread_mutex_unlock(&mutex);
    return n;
}

int Write(const unsigned char *buffer, int length, long long timeout)
{
    (void)timeout;
    pthread_mutex_lock(&mutex);
    if (session == 0) {
        pthread_mutex_unlock(&mutex);
        return 0;
    }
    answer_length = reader_answer(buffer, length, answer);
    pthread_mutex_unlock(&mutex);
    return length;
}

int DoLockPS2KB(int lock)
{
    (void)lock;
    return 1;
}

void KBFormatType(int type)
{
    (void)type;
}
