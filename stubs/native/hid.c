/* Stand-in for Windows' hid.dll with a card reader in HID mode behind it (a device), built into
   libhid.so. The device handle is not read. Commands are answered as reader.c says. */
#include <string.h>
#include "reader.h"

#define REPORT_LENGTH 9
#define HIDP_STATUS_SUCCESS 0x00110000

typedef struct {
    unsigned short Usage, UsagePage, InputReportByteLength, OutputReportByteLength, FeatureReportByteLength;
    unsigned short Reserved[17];
    unsigned short NumberLinkCollectionNodes, NumberInputButtonCaps, NumberInputValueCaps, NumberInputDataIndices,
        NumberOutputButtonCaps, NumberOutputValueCaps, NumberOutputDataIndices,
        NumberFeatureButtonCaps, NumberFeatureValueCaps, NumberFeatureDataIndices;
} HIDP_CAPS;

static char preparsed_data;
static unsigned char frame[256];
static int frame_length;
static unsigned char reports[8][REPORT_LENGTH];
static int reports_queued, reports_read;

unsigned char HidD_GetPreparsedData(void *device, void **data)
{
    (void)device;
    *data = &preparsed_data;
    return 1;
}

int HidP_GetCaps(void *data, HIDP_CAPS *caps)
{
    (void)data;
    memset(caps, 0, sizeof *caps);
    caps->FeatureReportByteLength = REPORT_LENGTH;
    return HIDP_STATUS_SUCCESS;
}

unsigned char HidD_FreePreparsedData(void *data)
{
    (void)data;
    return 1;
}

/* Gathers the bytes after the report id until a frame (... ETX LRC) is in, then queues the
   answer, ACK first, as reports [00, 8 bytes of the answer], zero-padded. */
unsigned char HidD_SetFeature(void *device, const unsigned char *report, int length)
{
    unsigned char answer[64];
    int i, n;

    (void)device;
    for (i = 1; i < length && frame_length < (int)sizeof frame; i++)
        frame[frame_length++] = report[i];
    for (i = 1; i + 1 < frame_length && frame[i] != ETX; i++)
        ;
    if (i + 1 >= frame_length)
        return 1;
    n = reader_answer(frame, i + 2, answer + 1);
    frame_length = 0;
    reports_queued = reports_read = 0;
    if (n == 0)
        return 1;
    answer[0] = ACK;
    n = answer[1] == ACK ? 1 : n + 1;
    for (i = 0; i < n; i += REPORT_LENGTH - 1) {
        memset(reports[reports_queued], 0, REPORT_LENGTH);
        memcpy(reports[reports_queued] + 1, answer + i, n - i < REPORT_LENGTH - 1 ? n - i : REPORT_LENGTH - 1);
        reports_queued++;
    }
    return 1;
}

unsigned char HidD_GetFeature(void *device, unsigned char *buffer, int length)
{
    (void)device;
    if (reports_read == reports_queued)
        return 0;
    memcpy(buffer, reports[reports_read++], length < REPORT_LENGTH ? length : REPORT_LENGTH);
    return 1;
}
