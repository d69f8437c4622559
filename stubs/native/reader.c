/* Stand-in for the card reader itself, shared by the stand-ins for PS2Conn.dll (ps2conn.c) and
   hid.dll (hid.c): how the reader answers a frame STX ... ETX LRC, where LRC is the XOR of every
   byte before it. */
#include <string.h>
#include "reader.h"

static const char version[] = "STAND-IN READER V1.0";
static const unsigned char version_request[] = { STX, 0x52, 0x22, ETX, 0x71 };

static unsigned char lrc(const unsigned char *bytes, int length)
{
    unsigned char x = 0;
    while (length-- > 0)
        x ^= *bytes++;
    return x;
}

/* Writes the reader's answer to a frame and returns its length: STX, the version text, ETX and
   LRC for the version request, ACK for any other well-formed frame, nothing (0) for a frame that
   is not STX ... ETX LRC with the right LRC. */
int reader_answer(const unsigned char *frame, int length, unsigned char *answer)
{
    int n = (int)strlen(version);

    if (length < 3 || frame[0] != STX || frame[length - 2] != ETX || frame[length - 1] != lrc(frame, length - 1))
        return 0;
    if (length != sizeof version_request || memcmp(frame, version_request, length) != 0) {
        answer[0] = ACK;
        return 1;
    }
    answer[0] = STX;
    memcpy(answer + 1, version, n);
    answer[n + 1] = ETX;
    answer[n + 2] = lrc(answer, n + 2);
    return n + 3;
}
