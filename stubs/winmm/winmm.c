/* STAND-IN of the Windows sound device calls of winmm.dll (waveIn/waveOut device enumeration),
 * which do not exist here. The devices are read from the device list file shared with the
 * WaveLib.AudioMixer replacement: the file named by the environment variable COMPANIONS_DEVICES,
 * by default devices.txt in the working directory; one device a line as
 * "in|out<TAB>name[<TAB>default][<TAB>inactive]". Without the file there is one default input
 * and one default output device. The file is read on every call, so a tester can plug a device
 * in while the program runs. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

typedef struct {
    uint16_t wMid;
    uint16_t wPid;
    uint32_t vDriverVersion;
    char szPname[32];
    uint32_t dwFormats;
    uint16_t wChannels;
    uint16_t wReserved1;
    uint32_t dwSupport;
} WAVEOUTCAPS;

static const char *device_file(void)
{
    const char *f = getenv("COMPANIONS_DEVICES");
    return (f && *f) ? f : "devices.txt";
}

/* Finds the index-th device of the type ("in" or "out"); returns the number of such devices. */
static int find_device(const char *type, int index, char *name)
{
    FILE *f = fopen(device_file(), "r");
    char line[512];
    int count = 0;
    if (!f) {
        if (index == 0 && name) strcpy(name, strcmp(type, "in") == 0 ? "Mikrofon" : "Reproduktory");
        return 1;
    }
    while (fgets(line, sizeof line, f)) {
        char *tab = strchr(line, '\t');
        if (!tab) continue;
        *tab = 0;
        if (strcmp(line, type) != 0) continue;
        if (count == index && name) {
            char *end = tab + 1;
            size_t n = strcspn(end, "\t\r\n");
            if (n > 31) n = 31;
            memcpy(name, end, n);
            name[n] = 0;
        }
        count++;
    }
    fclose(f);
    return count;
}

static int get_caps(const char *type, int id, WAVEOUTCAPS *caps, int size)
{
    char name[32] = "";
    if (id < 0 || id >= find_device(type, -1, NULL)) return 2; /* MMSYSERR_BADDEVICEID */
    find_device(type, id, name);
    memset(caps, 0, (size_t)size < sizeof *caps ? (size_t)size : sizeof *caps);
    memcpy(caps->szPname, name, sizeof caps->szPname);
    caps->wChannels = 1;
    return 0;
}

int waveInGetNumDevs(void) { return find_device("in", -1, NULL); }
int waveOutGetNumDevs(void) { return find_device("out", -1, NULL); }
int waveInGetDevCaps(int id, WAVEOUTCAPS *caps, int size) { return get_caps("in", id, caps, size); }
int waveOutGetDevCaps(int id, WAVEOUTCAPS *caps, int size) { return get_caps("out", id, caps, size); }
