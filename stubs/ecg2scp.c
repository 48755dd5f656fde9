/*
 * Stand-in for ecg2scp.dll, the native converter that FormSendSCPfile calls through
 * [DllImport("ecg2scp.dll")] int ConvertEcg2Scp(string inpFile, string outFile) (Unicode paths).
 * Built as libecg2scp.so by ECG/ECG.csproj; Mono finds it under that name for "ecg2scp.dll".
 * Written from the caller and the record layout: it reads a 12-lead record (516-byte header,
 * then 25-byte frames: marker byte and 12 little-endian int16 samples, 100 units = 1 mV) and
 * writes an SCP-ECG file (EN 1064, protocol 2.0): section 0 (pointers), section 1 (patient and
 * acquisition data, ISO-8859-5 text), section 3 (lead definitions), section 6 (rhythm data,
 * uncompressed 16-bit samples; at most 32767 samples per lead, as the 16-bit byte counts allow).
 * Returns 1 OK, 0 unknown error, -1 input unreadable, -2 bad input format, -3 output unwritable.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define HDR 516
#define FRAME 25
#define LEADS 12

typedef struct { uint8_t *p; size_t n, cap; int fail; } buf_t;

static void put(buf_t *b, const void *src, size_t n)
{
	if (b->n + n > b->cap) {
		size_t cap = (b->n + n) * 2;
		uint8_t *p = realloc(b->p, cap);
		if (!p) { b->fail = 1; return; }
		b->p = p; b->cap = cap;
	}
	if (src) memcpy(b->p + b->n, src, n); else memset(b->p + b->n, 0, n);
	b->n += n;
}
static void put8(buf_t *b, unsigned v) { uint8_t x = (uint8_t)v; put(b, &x, 1); }
static void put16(buf_t *b, unsigned v) { put8(b, v & 0xFF); put8(b, (v >> 8) & 0xFF); }
static void set16(uint8_t *p, unsigned v) { p[0] = v & 0xFF; p[1] = (v >> 8) & 0xFF; }
static void set32(uint8_t *p, uint32_t v) { set16(p, v & 0xFFFF); set16(p + 2, v >> 16); }
static int32_t get32(const uint8_t *p) { return (int32_t)(p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24); }
static int16_t get16(const uint8_t *p) { return (int16_t)(p[0] | p[1] << 8); }

/* CRC-CCITT (polynomial 0x1021, start 0xFFFF), as SCP-ECG uses for records and sections. */
static unsigned crc(const uint8_t *p, size_t n)
{
	unsigned c = 0xFFFF;
	while (n--) {
		c ^= (unsigned)*p++ << 8;
		for (int i = 0; i < 8; i++) c = (c & 0x8000) ? ((c << 1) ^ 0x1021) & 0xFFFF : (c << 1) & 0xFFFF;
	}
	return c;
}

/* UTF-16 path (as Mono marshals CharSet.Unicode) to a UTF-8 path for fopen. */
static char *utf8(const uint16_t *w)
{
	size_t len = 0;
	while (w && w[len]) len++;
	char *s = malloc(len * 3 + 1), *o = s;
	if (!s || !w) { free(s); return NULL; }
	for (size_t i = 0; i < len; i++) {
		uint32_t c = w[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < len) c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
		if (c < 0x80) *o++ = (char)c;
		else if (c < 0x800) { *o++ = (char)(0xC0 | c >> 6); *o++ = (char)(0x80 | (c & 0x3F)); }
		else if (c < 0x10000) { *o++ = (char)(0xE0 | c >> 12); *o++ = (char)(0x80 | ((c >> 6) & 0x3F)); *o++ = (char)(0x80 | (c & 0x3F)); }
		else { *o++ = (char)(0xF0 | c >> 18); *o++ = (char)(0x80 | ((c >> 12) & 0x3F)); *o++ = (char)(0x80 | ((c >> 6) & 0x3F)); *o++ = (char)(0x80 | (c & 0x3F)); }
	}
	*o = 0;
	return s;
}

/* Header text (cp1251, NUL-terminated within max bytes) as ISO-8859-5 (SCP language code 0x13). */
static void text(uint8_t *out, const uint8_t *in, size_t max, size_t *n)
{
	size_t i = 0;
	for (; i < max && in[i]; i++) {
		uint8_t c = in[i];
		out[i] = c < 0x80 ? c : c >= 0xC0 ? (uint8_t)(c - 0x10) : c == 0xA8 ? 0xA1 : c == 0xB8 ? 0xF1 : '?';
	}
	out[i] = 0;
	*n = i;
}

static void field(buf_t *b, unsigned tag, const void *v, size_t n) { put8(b, tag); put16(b, (unsigned)n); put(b, v, n); }
static void tfield(buf_t *b, unsigned tag, const char *s) { field(b, tag, s, strlen(s) + 1); }

static size_t begin(buf_t *b) { size_t at = b->n; put(b, NULL, 16); return at; }
/* Fills a section's 16-byte ID header (CRC, id, length, versions 2.0) over len bytes at s. */
static void seal(uint8_t *s, size_t len, unsigned id)
{
	set16(s + 2, id);
	set32(s + 4, (uint32_t)len);
	s[8] = 20; s[9] = 20;
	if (id == 0) memcpy(s + 10, "SCPECG", 6);
	set16(s, crc(s + 2, len - 2));
}
static void end(buf_t *b, size_t at, unsigned id, size_t *len)
{
	if ((b->n - at) & 1) put8(b, 0);
	if (b->fail) return;
	*len = b->n - at;
	seal(b->p + at, *len, id);
}

int ConvertEcg2Scp(const uint16_t *inpFile, const uint16_t *outFile)
{
	static const uint8_t leadId[LEADS] = { 1, 2, 61, 62, 63, 64, 3, 4, 5, 6, 7, 8 }; /* I II III aVR aVL aVF V1..V6 */
	char *in = utf8(inpFile), *out = utf8(outFile);
	uint8_t h[HDR], *data = NULL;
	buf_t b = { 0 };
	int rc = 0;
	FILE *f = in ? fopen(in, "rb") : NULL;
	if (!f) { rc = -1; goto done; }
	long flen = (fseek(f, 0, SEEK_END) == 0) ? ftell(f) : -1;
	if (flen < 0 || fseek(f, 0, SEEK_SET) != 0) { fclose(f); rc = -1; goto done; }
	if (flen < HDR) { fclose(f); rc = -2; goto done; }
	if (fread(h, 1, HDR, f) != HDR) { fclose(f); rc = -1; goto done; }

	int year = get16(h + 378), month = get16(h + 380), day = get16(h + 384);
	long bytes = get32(h + 356);
	if (bytes <= 0 || bytes > flen - HDR) bytes = flen - HDR;
	long n = bytes / FRAME;
	if (get32(h + 40) != FRAME - 1 || get32(h + 360) != LEADS || n < 1 || year < 1900 || month < 1 || month > 12 || day < 1 || day > 31) {
		fclose(f); rc = -2; goto done;
	}
	if (n > 32767) n = 32767;
	data = malloc((size_t)n * FRAME);
	if (!data) { fclose(f); goto done; }
	if (fread(data, FRAME, (size_t)n, f) != (size_t)n) { fclose(f); rc = -1; goto done; }
	fclose(f);
	int fs = get32(h + 372);
	if (fs != 200 && fs != 400) fs = get32(h + 4) == 14 ? 200 : 400;

	/* record: CRC, size, then section 0 (16 + 12 pointers of 10 bytes) and the data sections */
	put(&b, NULL, 6 + 16 + 12 * 10);
	size_t at[12] = { 0 }, len[12] = { 0 };

	/* section 1: patient and acquisition data, tags in ascending order */
	uint8_t name[64], tmp[64], dev[64];
	size_t nn;
	at[1] = begin(&b);
	text(name, h + 90, 50, &nn);
	char *sp = strchr((char *)name, ' ');
	if (sp) { *sp = 0; tfield(&b, 0, (char *)name); tfield(&b, 1, sp + 1); }
	else tfield(&b, 0, (char *)name);
	text(tmp, h + 82, 8, &nn);
	tfield(&b, 2, nn ? (char *)tmp : "0");
	uint8_t dob[4]; set16(dob, (unsigned)get32(h + 140)); dob[2] = (uint8_t)get32(h + 144); dob[3] = (uint8_t)get32(h + 148);
	field(&b, 5, dob, 4);
	uint8_t sex = h[152] == 0 ? 1 : 2;
	field(&b, 8, &sex, 1);
	memset(dev, 0, sizeof dev);
	memcpy(dev + 8, "ECG12", 5);            /* model description */
	dev[14] = 20;                          /* SCP-ECG protocol revision 2.0 */
	dev[15] = 0xA0;                        /* compatibility: category II (rhythm data) */
	dev[16] = 0x13;                        /* language support: ISO-8859-5 */
	dev[17] = 0x08;                        /* capabilities: acquire */
	dev[18] = 1;                           /* mains 50 Hz */
	dev[35] = 1;                           /* analysing program revision: empty string */
	size_t dn = 37;
	dn += 1;                               /* serial number: empty */
	memcpy(dev + dn, "ecg2scp", 8); dn += 8; /* system software */
	memcpy(dev + dn, "ecg2scp", 8); dn += 8; /* SCP implementation software */
	dn += 1;                               /* manufacturer trade name: empty */
	field(&b, 14, dev, dn);
	text(tmp, h + 52, 30, &nn);
	if (nn) tfield(&b, 16, (char *)tmp);
	uint8_t d[4]; set16(d, (unsigned)year); d[2] = (uint8_t)month; d[3] = (uint8_t)day;
	field(&b, 25, d, 4);
	uint8_t t[3] = { (uint8_t)get16(h + 386), (uint8_t)get16(h + 388), (uint8_t)get16(h + 390) };
	field(&b, 26, t, 3);
	field(&b, 255, NULL, 0);
	end(&b, at[1], 1, &len[1]);

	/* section 3: lead definitions, all leads recorded together over the whole record */
	at[3] = begin(&b);
	put8(&b, LEADS);
	put8(&b, 0x04 | (LEADS << 3));
	for (int l = 0; l < LEADS; l++) {
		uint8_t e[9]; set32(e, 1); set32(e + 4, (uint32_t)n); e[8] = leadId[l];
		put(&b, e, 9);
	}
	end(&b, at[3], 3, &len[3]);

	/* section 6: rhythm data, 10 uV (10000 nV) per unit, no difference coding */
	at[6] = begin(&b);
	put16(&b, 10000);
	put16(&b, 1000000 / fs);
	put8(&b, 0);
	put8(&b, 0);
	for (int l = 0; l < LEADS; l++) put16(&b, (unsigned)(n * 2));
	for (int l = 0; l < LEADS; l++)
		for (long i = 0; i < n; i++) put16(&b, (uint16_t)get16(data + i * FRAME + 1 + l * 2));
	end(&b, at[6], 6, &len[6]);
	if (b.fail) goto done;

	/* section 0: pointers to sections 0..11 (index counts from 1 at the record's first byte) */
	at[0] = 6;
	len[0] = 16 + 12 * 10;
	uint8_t *p = b.p + 6 + 16;
	for (int s = 0; s < 12; s++, p += 10) {
		set16(p, (unsigned)s);
		set32(p + 2, (uint32_t)len[s]);
		set32(p + 6, len[s] ? (uint32_t)(at[s] + 1) : 0);
	}
	seal(b.p + 6, len[0], 0);
	set32(b.p + 2, (uint32_t)b.n);
	set16(b.p, crc(b.p + 2, b.n - 2));

	FILE *o = out ? fopen(out, "wb") : NULL;
	if (!o) { rc = -3; goto done; }
	int ok = fwrite(b.p, 1, b.n, o) == b.n;
	if (fclose(o) != 0 || !ok) { rc = -3; goto done; }
	rc = 1;
done:
	free(in); free(out); free(data); free(b.p);
	return rc;
}
