/*
 * Stand-in for the parts of Windows that IRSTConfig calls (user32, kernel32, cfgmgr32) and for
 * the firmware driver behind them, for running IRSTConfig under Mono. IRSTConfig.exe.config maps
 * those DLLs to this library, libwinapi.so, which lies beside the program.
 *
 * The firmware is a text file named by the IRST_FIRMWARE variable, holding "<flags> <timer>"
 * (flags: bit 0 timer wake, bit 1 critical-battery wake; timer in minutes). The driver's device
 * interface is present while that file exists. Failures leave the Win32 error code in errno,
 * which is where Mono reads the last error from.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define ERROR_INVALID_FUNCTION 1
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_GEN_FAILURE 31
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define CR_SUCCESS 0
#define CR_BUFFER_SMALL 0x1A

/* CTL_CODE(FILE_DEVICE_UNKNOWN, 0x801..0x804, METHOD_BUFFERED, FILE_ANY_ACCESS), as in DriverIntegration.cs */
#define IOCTL_FFS_GET_CONFIG ((0x22u << 16) | (0x801u << 2))
#define IOCTL_FFS_SET_CONFIG ((0x22u << 16) | (0x802u << 2))
#define IOCTL_FTV_GET_CONFIG ((0x22u << 16) | (0x803u << 2))
#define IOCTL_FTV_SET_CONFIG ((0x22u << 16) | (0x804u << 2))

typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } GUID;

static const GUID FFS_INTERFACE = { 0xE7AB5E0C, 0x11E8, 0x4802, { 0xBF, 0x90, 0x31, 0x80, 0x61, 0xB5, 0x7D, 0x01 } };
static const char DEVICE_PATH[] = "\\\\?\\ROOT#IRSTFFS#0000#{e7ab5e0c-11e8-4802-bf90-318061b57d01}";
static int device; /* the address of this is the handle CreateFileW gives out */

static const char *firmware_file(void)
{
    const char *path = getenv("IRST_FIRMWARE");
    return (path != NULL && access(path, F_OK) == 0) ? path : NULL;
}

static int device_present(const GUID *guid)
{
    return guid != NULL && memcmp(guid, &FFS_INTERFACE, sizeof(GUID)) == 0 && firmware_file() != NULL;
}

static int fail(int error)
{
    errno = error;
    return 0;
}

/* ---- user32 ---- */

/* The same name gives the same id in every process: a hash of the name in 0xC000-0xFFFF. */
uint32_t RegisterWindowMessageW(const uint16_t *name)
{
    uint32_t hash = 2166136261u;
    if (name == NULL || *name == 0)
        return fail(ERROR_INVALID_PARAMETER);
    for (; *name != 0; name++)
        hash = (hash ^ *name) * 16777619u;
    return 0xC000 + hash % 0x4000;
}

int ChangeWindowMessageFilter(uint32_t message, uint32_t flags)
{
    return 1;
}

/* There is no Windows message queue here to deliver to. */
int PostMessageW(void *window, uint32_t message, intptr_t wparam, intptr_t lparam)
{
    return 1;
}

/* ---- cfgmgr32 ---- */

/* The list holds zero-terminated paths and ends with an empty one. */
static uint32_t list_length(const GUID *guid)
{
    return device_present(guid) ? sizeof DEVICE_PATH + 1 : 1;
}

uint32_t CM_Get_Device_Interface_List_SizeW(uint32_t *length, const GUID *guid, const uint16_t *device_id, uint32_t flags)
{
    *length = list_length(guid);
    return CR_SUCCESS;
}

uint32_t CM_Get_Device_Interface_ListW(const GUID *guid, const uint16_t *device_id, uint16_t *buffer, uint32_t length, uint32_t flags)
{
    uint32_t i = 0, needed = list_length(guid);
    if (length < needed)
        return CR_BUFFER_SMALL;
    if (needed > 1)
        for (i = 0; i < sizeof DEVICE_PATH; i++)
            buffer[i] = (unsigned char)DEVICE_PATH[i];
    buffer[i] = 0;
    return CR_SUCCESS;
}

/* ---- kernel32 ---- */

void *CreateFileW(const uint16_t *name, uint32_t access, uint32_t share, void *security, uint32_t disposition, uint32_t flags, void *template_file)
{
    size_t i;
    for (i = 0; i < sizeof DEVICE_PATH; i++)
        if (name[i] != (unsigned char)DEVICE_PATH[i])
            break;
    if (i < sizeof DEVICE_PATH || firmware_file() == NULL) {
        errno = ERROR_FILE_NOT_FOUND;
        return (void *)(intptr_t)-1;
    }
    return &device;
}

int CloseHandle(void *handle)
{
    return handle == &device ? 1 : fail(ERROR_INVALID_HANDLE);
}

static int read_firmware(unsigned long long *flags, unsigned long long *timer)
{
    const char *path = firmware_file();
    FILE *file = path != NULL ? fopen(path, "r") : NULL;
    int read = file != NULL && fscanf(file, "%llu %llu", flags, timer) == 2;
    if (file != NULL)
        fclose(file);
    return read;
}

static int write_firmware(unsigned long long flags, unsigned long long timer)
{
    const char *path = firmware_file();
    FILE *file = path != NULL ? fopen(path, "w") : NULL;
    if (file == NULL)
        return 0;
    fprintf(file, "%llu %llu\n", flags, timer);
    return fclose(file) == 0;
}

int DeviceIoControl(void *handle, uint32_t code, void *in, uint32_t in_size, void *out, uint32_t out_size, uint32_t *returned, void *overlapped)
{
    unsigned long long flags, timer;
    uint64_t value;
    *returned = 0;
    if (handle != &device)
        return fail(ERROR_INVALID_HANDLE);
    if (code != IOCTL_FFS_GET_CONFIG && code != IOCTL_FFS_SET_CONFIG && code != IOCTL_FTV_GET_CONFIG && code != IOCTL_FTV_SET_CONFIG)
        return fail(ERROR_INVALID_FUNCTION);
    if (!read_firmware(&flags, &timer))
        return fail(ERROR_GEN_FAILURE);

    if (code == IOCTL_FFS_GET_CONFIG || code == IOCTL_FTV_GET_CONFIG) {
        if (out == NULL || out_size < sizeof value)
            return fail(ERROR_INSUFFICIENT_BUFFER);
        value = code == IOCTL_FFS_GET_CONFIG ? flags : timer;
        memcpy(out, &value, sizeof value);
        *returned = sizeof value;
        return 1;
    }

    if (in == NULL || in_size < sizeof value)
        return fail(ERROR_INSUFFICIENT_BUFFER);
    memcpy(&value, in, sizeof value);
    if (code == IOCTL_FFS_SET_CONFIG)
        flags = value;
    else
        timer = value;
    return write_firmware(flags, timer) ? 1 : fail(ERROR_GEN_FAILURE);
}
