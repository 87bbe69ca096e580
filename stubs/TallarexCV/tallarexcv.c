/*
 * STAND-IN for the native recognition library TallarexCV-bl.dll, which cannot be had. It does
 * no image recognition: where the real library finds the three points and reads the pig's
 * number and weight printed on each image, this one reads each image as a PNG, takes its size
 * from IHDR and the values from its text chunks "id", "weight", "p1", "p2" and "p3" (each point
 * "x,y,rate"). It fills the output block that RecognitionProcessor.cs declares.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#pragma pack(push, 1)
typedef struct {
    double x;
    double y;
    int32_t rate;
} InteropPoint;

typedef struct {
    InteropPoint points[6]; /* image 1: points 1-3, then image 2: points 1-3 */
    int32_t success;
    int32_t id1, id2;
    int32_t weight1, weight2;
    int32_t statusCodeImg1, statusCodeImg2;
} RecognitionOutputInterop;
#pragma pack(pop)

/* Values of ImageOutputStatus. */
enum { FAILED_INPUT_DATA = -2, FAILED_MISSING_PIG_ID = 0, FAILED_MISSING_PIG_WEIGHT = 1, OK = 3 };

typedef struct {
    uint32_t width, height;
    int hasId, hasWeight;
    int32_t id, weight;
    InteropPoint points[3];
} PngImage;

static uint32_t readBigEndian(const unsigned char *b)
{
    return ((uint32_t)b[0] << 24) | ((uint32_t)b[1] << 16) | ((uint32_t)b[2] << 8) | b[3];
}

/* UTF-16 (as the adapter passes paths) to a new UTF-8 string. */
static char *toUtf8(const uint16_t *text)
{
    size_t length = 0;
    while (text[length]) length++;
    char *out = malloc(length * 3 + 1), *p = out;
    for (size_t i = 0; i < length; i++) {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && text[i + 1] >= 0xDC00 && text[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        if (c < 0x80) {
            *p++ = (char)c;
        } else if (c < 0x800) {
            *p++ = (char)(0xC0 | (c >> 6));
            *p++ = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            *p++ = (char)(0xE0 | (c >> 12));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        } else {
            *p++ = (char)(0xF0 | (c >> 18));
            *p++ = (char)(0x80 | ((c >> 12) & 0x3F));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *p = 0;
    return out;
}

static void readText(PngImage *image, const char *keyword, const char *value)
{
    if (strcmp(keyword, "id") == 0) {
        image->hasId = 1;
        image->id = atoi(value);
    } else if (strcmp(keyword, "weight") == 0) {
        image->hasWeight = 1;
        image->weight = atoi(value);
    } else if (keyword[0] == 'p' && keyword[1] >= '1' && keyword[1] <= '3' && keyword[2] == 0) {
        InteropPoint *point = &image->points[keyword[1] - '1'];
        if (sscanf(value, "%lf,%lf,%d", &point->x, &point->y, &point->rate) != 3)
            memset(point, 0, sizeof *point);
    }
}

/* Returns 1 when the file is a PNG that starts with its IHDR chunk. */
static int readPng(const uint16_t *path, PngImage *image)
{
    static const unsigned char signature[8] = { 137, 'P', 'N', 'G', '\r', '\n', 26, '\n' };
    unsigned char header[8];
    int ok = 0;

    memset(image, 0, sizeof *image);
    char *name = toUtf8(path);
    FILE *file = fopen(name, "rb");
    free(name);
    if (!file)
        return 0;

    if (fread(header, 1, 8, file) == 8 && memcmp(header, signature, 8) == 0) {
        while (fread(header, 1, 8, file) == 8) {
            uint32_t length = readBigEndian(header);
            unsigned char *data = malloc((size_t)length + 1);
            if (!data || fread(data, 1, length, file) != length || fseek(file, 4, SEEK_CUR) != 0) {
                free(data);
                break;
            }
            data[length] = 0;
            if (memcmp(header + 4, "IHDR", 4) == 0 && length >= 8) {
                image->width = readBigEndian(data);
                image->height = readBigEndian(data + 4);
                ok = 1;
            } else if (!ok) {
                free(data);
                break;
            } else if (memcmp(header + 4, "tEXt", 4) == 0) {
                size_t keywordLength = strlen((char *)data);
                if (keywordLength < length)
                    readText(image, (char *)data, (char *)data + keywordLength + 1);
            }
            free(data);
            if (memcmp(header + 4, "IEND", 4) == 0)
                break;
        }
    }
    fclose(file);
    return ok;
}

static int32_t statusOf(const PngImage *image, const PngImage *other)
{
    if (!image->hasId)
        return FAILED_MISSING_PIG_ID;
    if (!image->hasWeight)
        return FAILED_MISSING_PIG_WEIGHT;
    if (image->width != other->width || image->height != other->height)
        return FAILED_INPUT_DATA;
    return OK;
}

__attribute__((visibility("default")))
void Recognize(const uint16_t *imagePath1, const uint16_t *imagePath2, RecognitionOutputInterop *output)
{
    PngImage image1, image2;
    memset(output, 0, sizeof *output);
    if (!readPng(imagePath1, &image1) || !readPng(imagePath2, &image2))
        return;

    memcpy(output->points, image1.points, sizeof image1.points);
    memcpy(output->points + 3, image2.points, sizeof image2.points);
    output->id1 = image1.id;
    output->id2 = image2.id;
    output->weight1 = image1.weight;
    output->weight2 = image2.weight;
    output->statusCodeImg1 = statusOf(&image1, &image2);
    output->statusCodeImg2 = statusOf(&image2, &image1);
    output->success = 1;
}
