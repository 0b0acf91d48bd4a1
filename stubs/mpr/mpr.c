/* Stand-in for Windows' mpr.dll (network connections), which is not on Linux: WNetAddConnection2W and
 * WNetCancelConnection2W, called by NetworkDriveShare (001). Built by gcc into libmpr.so, which Mono loads
 * for mpr.dll (the dllmap beside this file points the logger's mpr.dll at it). There is no Windows
 * networking here: a share is a folder this machine can read, so connecting succeeds when the share's
 * path is a folder, and cancelling a connection has nothing to release. */
#include <iconv.h>
#include <stdint.h>
#include <sys/stat.h>

#define NO_ERROR 0
#define ERROR_BAD_NET_NAME 67

/* NETRESOURCEW: the strings are UTF-16, as Mono marshals them for CharSet.Unicode */
typedef struct
{
    uint32_t scope;
    uint32_t type;
    uint32_t displayType;
    uint32_t usage;
    const uint16_t *localName;
    const uint16_t *remoteName;
    const uint16_t *comment;
    const uint16_t *provider;
} NETRESOURCEW;

/* The UTF-16 path as UTF-8, with '\\' as '/'; returns 0 when it cannot be converted */
static int to_path(const uint16_t *text, char *path, size_t size)
{
    size_t length = 0;
    while (text != 0 && text[length] != 0)
    {
        length++;
    }
    char *in = (char *)text;
    char *out = path;
    size_t inLeft = length * 2;
    size_t outLeft = size - 1;
    iconv_t utf8 = iconv_open("UTF-8", "UTF-16LE");
    size_t converted = iconv(utf8, &in, &inLeft, &out, &outLeft);
    iconv_close(utf8);
    *out = 0;
    for (char *c = path; *c != 0; c++)
    {
        *c = *c == '\\' ? '/' : *c;
    }
    return length > 0 && converted != (size_t)-1;
}

int WNetAddConnection2W(const NETRESOURCEW *resource, const uint16_t *password, const uint16_t *username, uint32_t flags)
{
    char path[4096];
    struct stat info;
    if (resource == 0 || !to_path(resource->remoteName, path, sizeof path) || stat(path, &info) != 0 || !S_ISDIR(info.st_mode))
    {
        return ERROR_BAD_NET_NAME;
    }
    return NO_ERROR;
}

int WNetCancelConnection2W(const uint16_t *name, uint32_t flags, int force)
{
    return NO_ERROR;
}
