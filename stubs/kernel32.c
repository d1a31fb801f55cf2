/*
 * Stand-in for Windows' kernel32 on Linux and other POSIX hosts, where there is none.
 *
 * It holds only the entry points the library can reach: those that DiskUtility and
 * FileIOApiDeclarations declare, and those of Win32MapApis that LargeArray calls. Each does
 * the work on POSIX: statvfs for disk space, open/read/write/close behind a handle table for
 * files, ftruncate/mmap/munmap for file mappings. The build compiles it into libkernel32.so
 * beside the binaries, and RALMEDEX.Utilities.dll.config sends Mono's kernel32 calls here.
 * On Windows the real kernel32 is used and this file is not built.
 */
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <time.h>
#include <unistd.h>

#define GENERIC_READ 0x80000000u
#define GENERIC_WRITE 0x40000000u
#define CREATE_NEW 1
#define CREATE_ALWAYS 2
#define OPEN_EXISTING 3
#define OPEN_ALWAYS 4
#define TRUNCATE_EXISTING 5
#define PAGE_READONLY 0x02
#define FILE_MAP_WRITE 0x02
#define INFINITE (-1)
#define WAIT_OBJECT_0 0x00000000u
#define WAIT_TIMEOUT 258u
#define WAIT_FAILED 0xFFFFFFFFu

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_TOO_MANY_OPEN_FILES 4
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_GEN_FAILURE 31
#define ERROR_NOT_SUPPORTED 50
#define ERROR_FILE_EXISTS 80
#define ERROR_INVALID_PARAMETER 87
#define ERROR_DISK_FULL 112

enum kind { FREE, FILE_OBJECT, MAPPING, VIEW, EVENT };

struct object {
    enum kind kind;
    int fd;              /* FILE_OBJECT, MAPPING */
    uint64_t size;       /* MAPPING: bytes; VIEW: bytes mapped */
    int prot;            /* MAPPING */
    void *address;       /* VIEW */
    int manual_reset;    /* EVENT */
    int signaled;        /* EVENT */
};

/* Handles are table indexes plus HANDLE_BASE, so none is 0 (NULL) or -1 (INVALID_HANDLE_VALUE),
   and all fit the Int32 handles of FileIOApiDeclarations. */
#define HANDLE_BASE 0x100
#define MAX_OBJECTS 1024
static struct object objects[MAX_OBJECTS];
static pthread_mutex_t objects_lock = PTHREAD_MUTEX_INITIALIZER;
static __thread int last_error;

/* Records a Win32 error code for GetLastError, and in errno for Marshal.GetLastWin32Error. */
static int fail(int code)
{
    last_error = code;
    errno = code;
    return 0;
}

static int win32_error(int posix_error)
{
    switch (posix_error) {
    case ENOENT: return ERROR_FILE_NOT_FOUND;
    case ENOTDIR: return ERROR_PATH_NOT_FOUND;
    case EMFILE: case ENFILE: return ERROR_TOO_MANY_OPEN_FILES;
    case EACCES: case EPERM: case EROFS: case EISDIR: return ERROR_ACCESS_DENIED;
    case EBADF: return ERROR_INVALID_HANDLE;
    case ENOMEM: return ERROR_NOT_ENOUGH_MEMORY;
    case EEXIST: return ERROR_FILE_EXISTS;
    case EINVAL: return ERROR_INVALID_PARAMETER;
    case ENOSPC: return ERROR_DISK_FULL;
    default: return ERROR_GEN_FAILURE;
    }
}

static intptr_t new_handle(struct object object)
{
    pthread_mutex_lock(&objects_lock);
    for (int i = 0; i < MAX_OBJECTS; i++) {
        if (objects[i].kind == FREE) {
            objects[i] = object;
            pthread_mutex_unlock(&objects_lock);
            return HANDLE_BASE + i;
        }
    }
    pthread_mutex_unlock(&objects_lock);
    return fail(ERROR_TOO_MANY_OPEN_FILES);
}

/* Finds a handle's object of the given kind (any kind for FREE); both Int32 and IntPtr handles
   arrive here, so only the low 32 bits are read. */
static struct object *lookup(intptr_t handle, enum kind kind)
{
    int32_t i = (int32_t)handle - HANDLE_BASE;
    if (i < 0 || i >= MAX_OBJECTS || objects[i].kind == FREE || objects[i].kind == VIEW
        || (kind != FREE && objects[i].kind != kind)) {
        fail(ERROR_INVALID_HANDLE);
        return 0;
    }
    return &objects[i];
}

int GetLastError(void)
{
    return last_error;
}

int GetDiskFreeSpaceEx(const char *directory, uint64_t *free_bytes_available,
                       uint64_t *total_number_of_bytes, uint64_t *total_number_of_free_bytes)
{
    struct statvfs s;
    if (statvfs(directory ? directory : ".", &s) != 0)
        return fail(win32_error(errno));
    if (free_bytes_available)
        *free_bytes_available = (uint64_t)s.f_bavail * s.f_frsize;
    if (total_number_of_bytes)
        *total_number_of_bytes = (uint64_t)s.f_blocks * s.f_frsize;
    if (total_number_of_free_bytes)
        *total_number_of_free_bytes = (uint64_t)s.f_bfree * s.f_frsize;
    return 1;
}

intptr_t CreateFile(const char *file_name, uint32_t desired_access, uint32_t share_mode,
                    void *security_attributes, int32_t creation_disposition,
                    uint32_t flags_and_attributes, intptr_t template_file)
{
    int flags = (desired_access & GENERIC_WRITE) ? ((desired_access & GENERIC_READ) ? O_RDWR : O_WRONLY) : O_RDONLY;
    switch (creation_disposition) {
    case CREATE_NEW: flags |= O_CREAT | O_EXCL; break;
    case CREATE_ALWAYS: flags |= O_CREAT | O_TRUNC; break;
    case OPEN_EXISTING: break;
    case OPEN_ALWAYS: flags |= O_CREAT; break;
    case TRUNCATE_EXISTING: flags |= O_TRUNC; break;
    default: fail(ERROR_INVALID_PARAMETER); return -1;
    }
    int fd = open(file_name, flags | O_CLOEXEC, 0666);
    if (fd < 0) {
        fail(win32_error(errno));
        return -1;
    }
    intptr_t handle = new_handle((struct object){ .kind = FILE_OBJECT, .fd = fd });
    if (!handle) {
        close(fd);
        return -1;
    }
    return handle;
}

int ReadFile(intptr_t file, uint8_t *buffer, int32_t bytes_to_read, int32_t *bytes_read, intptr_t overlapped)
{
    struct object *object = lookup(file, FILE_OBJECT);
    if (!object)
        return 0;
    ssize_t count = read(object->fd, buffer, (size_t)bytes_to_read);
    if (count < 0)
        return fail(win32_error(errno));
    if (bytes_read)
        *bytes_read = (int32_t)count;
    return 1;
}

int WriteFile(intptr_t file, const uint8_t *buffer, int32_t bytes_to_write, int32_t *bytes_written, intptr_t overlapped)
{
    struct object *object = lookup(file, FILE_OBJECT);
    if (!object)
        return 0;
    ssize_t count = write(object->fd, buffer, (size_t)bytes_to_write);
    if (count < 0)
        return fail(win32_error(errno));
    if (bytes_written)
        *bytes_written = (int32_t)count;
    return 1;
}

int CloseHandle(intptr_t handle)
{
    struct object *object = lookup(handle, FREE);
    if (!object)
        return 0;
    if (object->kind == FILE_OBJECT || object->kind == MAPPING)
        close(object->fd);
    pthread_mutex_lock(&objects_lock);
    object->kind = FREE;
    pthread_mutex_unlock(&objects_lock);
    return 1;
}

/* All I/O here is synchronous, so there is never anything to cancel. */
int CancelIo(intptr_t file)
{
    return lookup(file, FILE_OBJECT) != 0;
}

intptr_t CreateEvent(void *security_attributes, int32_t manual_reset, int32_t initial_state, const char *name)
{
    return new_handle((struct object){ .kind = EVENT, .manual_reset = manual_reset, .signaled = initial_state != 0 });
}

/* Nothing here sets an event after its creation, so an unsignaled event waits out its time-out.
   Other handles are always signaled, since their I/O has completed by the time it returns. */
uint32_t WaitForSingleObject(intptr_t handle, int32_t milliseconds)
{
    struct object *object = lookup(handle, FREE);
    if (!object)
        return WAIT_FAILED;
    if (object->kind != EVENT)
        return WAIT_OBJECT_0;
    pthread_mutex_lock(&objects_lock);
    int signaled = object->signaled;
    if (signaled && !object->manual_reset)
        object->signaled = 0;
    pthread_mutex_unlock(&objects_lock);
    if (signaled)
        return WAIT_OBJECT_0;
    if (milliseconds == INFINITE)
        for (;;)
            pause();
    struct timespec wait = { milliseconds / 1000, (milliseconds % 1000) * 1000000L };
    while (nanosleep(&wait, &wait) != 0 && errno == EINTR)
        ;
    return WAIT_TIMEOUT;
}

/* Linux has no counterpart for the Windows control codes, such as FSCTL_SET_COMPRESSION. */
int DeviceIoControl(intptr_t device, int32_t io_control_code, void *in_buffer, int32_t in_buffer_size,
                    void *out_buffer, int32_t out_buffer_size, int32_t *bytes_returned, void *overlapped)
{
    return fail(ERROR_NOT_SUPPORTED);
}

/* Like Win32, the file grows to the mapping's size, and a size of zero takes the file's size. */
intptr_t CreateFileMapping(intptr_t file, void *attributes, int32_t protect,
                           int32_t maximum_size_high, int32_t maximum_size_low, const char *name)
{
    struct object *object = lookup(file, FILE_OBJECT);
    if (!object)
        return 0;
    uint64_t size = ((uint64_t)(uint32_t)maximum_size_high << 32) | (uint32_t)maximum_size_low;
    struct stat status;
    if (fstat(object->fd, &status) != 0)
        return fail(win32_error(errno));
    if (size == 0)
        size = (uint64_t)status.st_size;
    else if ((uint64_t)status.st_size < size && ftruncate(object->fd, (off_t)size) != 0)
        return fail(win32_error(errno));
    int fd = dup(object->fd);
    if (fd < 0)
        return fail(win32_error(errno));
    int prot = protect == PAGE_READONLY ? PROT_READ : PROT_READ | PROT_WRITE;
    intptr_t handle = new_handle((struct object){ .kind = MAPPING, .fd = fd, .size = size, .prot = prot });
    if (!handle)
        close(fd);
    return handle;
}

void *MapViewOfFile(intptr_t file_mapping, int32_t desired_access, int32_t file_offset_high,
                    int32_t file_offset_low, uint32_t bytes_to_map)
{
    struct object *mapping = lookup(file_mapping, MAPPING);
    if (!mapping)
        return 0;
    uint64_t offset = ((uint64_t)(uint32_t)file_offset_high << 32) | (uint32_t)file_offset_low;
    size_t length = bytes_to_map ? bytes_to_map : (size_t)(mapping->size - offset);
    int prot = (desired_access & FILE_MAP_WRITE) ? mapping->prot : PROT_READ;
    void *address = mmap(0, length, prot, MAP_SHARED, mapping->fd, (off_t)offset);
    if (address == MAP_FAILED) {
        fail(win32_error(errno));
        return 0;
    }
    if (!new_handle((struct object){ .kind = VIEW, .address = address, .size = length })) {
        munmap(address, length);
        return 0;
    }
    return address;
}

int UnmapViewOfFile(void *base_address)
{
    pthread_mutex_lock(&objects_lock);
    for (int i = 0; i < MAX_OBJECTS; i++) {
        if (objects[i].kind == VIEW && objects[i].address == base_address) {
            munmap(base_address, objects[i].size);
            objects[i].kind = FREE;
            pthread_mutex_unlock(&objects_lock);
            return 1;
        }
    }
    pthread_mutex_unlock(&objects_lock);
    return fail(ERROR_INVALID_PARAMETER);
}
