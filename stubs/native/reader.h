/* Stand-in for the card reader behind PS2Conn.dll and hid.dll (see reader.c). */
#define STX 0x02
#define ETX 0x03
#define ACK 0x06

int reader_answer(const unsigned char *frame, int length, unsigned char *answer);
