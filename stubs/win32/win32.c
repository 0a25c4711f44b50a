/* Stand-in for the Win32 calls Mono lacks on Linux (kernel32 named pipes, advapi32 privileges, InitiateSystemShutdownEx); it never restarts the machine. */
/*
 * Built by stubs/win32/win32.targets into libwin32stub.so beside InstHost.exe and mapped in by the
 * <dllmap> lines of InstHost.exe.config (src/app.config). Callers:
 *   src/SupportLib/Services/InstallerService.cs    kernel32 CreateNamedPipe, ConnectNamedPipe, ReadFile,
 *                                                  WriteFile, FlushFileBuffers, DisconnectNamedPipe (errors read with
 *                                                  Marshal.GetLastWin32Error)
 *   src/InstHost/RequirementsControl.cs            kernel32 GetCurrentProcess; advapi32 OpenProcessToken,
 *                                                  LookupPrivilegeValue, AdjustTokenPrivileges, InitiateSystemShutdownEx
 *
 * Named pipes: the server end of \\.\pipe\NAME is a Unix-domain stream socket at
 *     ${TMPDIR:-/tmp}/pipe_NAME        ('\' and '/' in NAME become '_'; the name is kept case-sensitive)
 * CreateNamedPipe binds and listens (a stale socket file, one nobody listens on, is removed first; a live one
 * makes it fail with ERROR_PIPE_BUSY; more instances of one name in one process, up to nMaxInstances, share
 * the listening socket). ConnectNamedPipe blocks until a client connects and accepts it. ReadFile/WriteFile
 * read and write the accepted connection in byte mode (PIPE_TYPE_BYTE | PIPE_READMODE_BYTE | PIPE_WAIT, the
 * only mode served): ReadFile returns what one recv() gives, at most the count asked for. DisconnectNamedPipe
 * closes the accepted connection so that the next ConnectNamedPipe accepts a new client. CloseHandle closes
 * everything and removes the socket file; a thread blocked in ConnectNamedPipe/ReadFile/WriteFile on that
 * handle then returns FALSE with ERROR_OPERATION_ABORTED (on Windows it would stay blocked), and so does it
 * when the Mono runtime shuts down (Main returned), so that a thread left waiting for a client does not keep
 * the process alive. Errors are Win32 codes, read back with GetLastError() (thread-local, and also left in
 * errno, so Marshal.GetLastWin32Error() under Mono gives the same code). Not served: overlapped I/O, message
 * mode, PIPE_NOWAIT (ERROR_NOT_SUPPORTED), the client side (CreateFile on a pipe), security, timeouts.
 *
 * Shutdown: InitiateSystemShutdownEx only appends one line describing the request to
 *     ${TMPDIR:-/tmp}/InstHost-shutdown-request.txt
 * and returns TRUE. Nothing is shut down or restarted. The privilege calls succeed without doing anything.
 *
 * Build: gcc -shared -fPIC -O2 -Wall -o libwin32stub.so win32.c -lpthread -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/eventfd.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <sys/un.h>
#include <time.h>
#include <unistd.h>

typedef int32_t BOOL;
typedef uint32_t DWORD;
typedef void *HANDLE;

#define TRUE 1
#define FALSE 0
#define EXPORT __attribute__((visibility("default")))

#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)
#define CURRENT_PROCESS_PSEUDO_HANDLE ((HANDLE)(intptr_t)-1)
#define FAKE_TOKEN_HANDLE ((HANDLE)(intptr_t)0x70C0)

/* Win32 error codes used here. */
#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_GEN_FAILURE 31
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INVALID_PARAMETER 87
#define ERROR_BROKEN_PIPE 109
#define ERROR_INVALID_NAME 123
#define ERROR_FILENAME_EXCED_RANGE 206
#define ERROR_PIPE_BUSY 231
#define ERROR_NO_DATA 232
#define ERROR_PIPE_NOT_CONNECTED 233
#define ERROR_PIPE_CONNECTED 535
#define ERROR_PIPE_LISTENING 536
#define ERROR_OPERATION_ABORTED 995
#define ERROR_NOACCESS 998
#define ERROR_NO_SUCH_PRIVILEGE 1313

/* Flags of CreateNamedPipe. */
#define PIPE_ACCESS_MASK 0x3u
#define FILE_FLAG_FIRST_PIPE_INSTANCE 0x00080000u
#define FILE_FLAG_OVERLAPPED 0x40000000u
#define PIPE_NOWAIT 0x1u
#define PIPE_READMODE_MESSAGE 0x2u
#define PIPE_TYPE_MESSAGE 0x4u
#define PIPE_UNLIMITED_INSTANCES 255u

/* ---------------------------------------------------------------- last error */

static __thread DWORD last_error;

static BOOL fail(DWORD code)
{
    last_error = code;
    errno = (int)code;
    return FALSE;
}

static BOOL succeed(void)
{
    errno = 0;
    return TRUE;
}

EXPORT DWORD GetLastError(void)
{
    return last_error;
}

EXPORT void SetLastError(DWORD code)
{
    last_error = code;
}

static DWORD from_errno(int e)
{
    switch (e) {
    case ENOENT: case ENOTDIR: return ERROR_FILE_NOT_FOUND;
    case EACCES: case EPERM: case EROFS: return ERROR_ACCESS_DENIED;
    case EBADF: case ENOTSOCK: return ERROR_INVALID_HANDLE;
    case ENOMEM: case ENOBUFS: return ERROR_NOT_ENOUGH_MEMORY;
    case EPIPE: return ERROR_NO_DATA;
    case ECONNRESET: return ERROR_BROKEN_PIPE;
    case EADDRINUSE: return ERROR_PIPE_BUSY;
    case ENAMETOOLONG: return ERROR_FILENAME_EXCED_RANGE;
    case EINVAL: return ERROR_INVALID_PARAMETER;
    case EINTR: return ERROR_OPERATION_ABORTED; /* only when the runtime stops, see runtime_stopping() */
    default: return ERROR_GEN_FAILURE;
    }
}

/* ---------------------------------------------------------------- Mono shutdown */

/* Is the Mono runtime that loaded us shutting down? When Main returns, Mono interrupts every other thread with a
   signal and waits for it to come back to managed code; a wait here that restarted after EINTR would keep the
   process alive for ever, even for a background thread. Garbage collections interrupt the same waits (Mono
   suspends threads with signals), so EINTR alone cannot mean "stop". 0 when not run by Mono. */
static int runtime_stopping(void)
{
    static int (*is_shutting_down)(void);
    static int looked;
    if (!__atomic_load_n(&looked, __ATOMIC_ACQUIRE)) {
        is_shutting_down = (int (*)(void))dlsym(RTLD_DEFAULT, "mono_runtime_is_shutting_down");
        __atomic_store_n(&looked, 1, __ATOMIC_RELEASE);
    }
    return is_shutting_down != NULL && is_shutting_down();
}

/* ---------------------------------------------------------------- temp folder */

static void temp_dir(char *out, size_t size)
{
    const char *dir = getenv("TMPDIR");
    if (dir == NULL || dir[0] == '\0')
        dir = "/tmp";
    snprintf(out, size, "%s", dir);
    size_t n = strlen(out);
    while (n > 1 && out[n - 1] == '/')
        out[--n] = '\0';
}

/* ---------------------------------------------------------------- pipe handles */

#define MAX_PIPES 64
#define PIPE_HANDLE_BASE 0x57320000u
#define MAX_PENDING 8

struct pipe {
    int used;         /* slot holds a pipe */
    int closing;      /* CloseHandle called: no new operation, fds go when refs reach 0 */
    int refs;         /* operations running on this pipe (they use its fds outside the lock) */
    int listen_fd;    /* bound, listening socket (shared by instances of one name through dup) */
    int conn_fd;      /* accepted client, -1 when none */
    int peer_closed;  /* the client closed its end (recv gave 0) and DisconnectNamedPipe was not called yet */
    int accepting;    /* a thread is waiting for a client */
    int wake_fd;      /* eventfd written by CloseHandle to wake that thread */
    int pending[MAX_PENDING]; /* fds shut down but not yet closed, because another thread may still use them */
    int npending;
    ino_t ino;        /* inode of the socket file we bound, so that we only remove our own file */
    char path[sizeof(((struct sockaddr_un *)0)->sun_path)];
};

static struct pipe pipes[MAX_PIPES];
static pthread_mutex_t pipes_lock = PTHREAD_MUTEX_INITIALIZER;

static HANDLE slot_handle(int slot)
{
    return (HANDLE)(uintptr_t)(PIPE_HANDLE_BASE + (unsigned)slot * 4u);
}

static int handle_slot(HANDLE h)
{
    uintptr_t v = (uintptr_t)h;
    if (v < PIPE_HANDLE_BASE || (v - PIPE_HANDLE_BASE) % 4u != 0)
        return -1;
    uintptr_t slot = (v - PIPE_HANDLE_BASE) / 4u;
    return slot < MAX_PIPES ? (int)slot : -1;
}

/* Read outside the lock by threads blocked on the pipe. */
static int is_closing(struct pipe *p)
{
    return __atomic_load_n(&p->closing, __ATOMIC_ACQUIRE);
}

/* Called with pipes_lock held. */
static void destroy_locked(struct pipe *p)
{
    for (int i = 0; i < p->npending; i++)
        close(p->pending[i]);
    if (p->conn_fd >= 0)
        close(p->conn_fd);
    if (p->listen_fd >= 0)
        close(p->listen_fd);
    if (p->wake_fd >= 0)
        close(p->wake_fd);
    memset(p, 0, sizeof *p);
    p->listen_fd = p->conn_fd = p->wake_fd = -1;
}

/* Called with pipes_lock held: shut fd down now (waking any thread blocked on it), close it once unused. */
static void retire_fd_locked(struct pipe *p, int fd)
{
    shutdown(fd, SHUT_RDWR);
    if (p->refs <= 1 || p->npending == MAX_PENDING)
        close(fd);
    else
        p->pending[p->npending++] = fd;
}

/* Take a reference on the pipe behind h, or set ERROR_INVALID_HANDLE and return NULL. */
static struct pipe *acquire(HANDLE h)
{
    int slot = handle_slot(h);
    struct pipe *p = NULL;
    pthread_mutex_lock(&pipes_lock);
    if (slot >= 0 && pipes[slot].used && !pipes[slot].closing) {
        p = &pipes[slot];
        p->refs++;
    }
    pthread_mutex_unlock(&pipes_lock);
    if (p == NULL)
        fail(ERROR_INVALID_HANDLE);
    return p;
}

static void release(struct pipe *p)
{
    pthread_mutex_lock(&pipes_lock);
    if (--p->refs == 0) {
        if (p->closing) {
            destroy_locked(p);
        } else {
            for (int i = 0; i < p->npending; i++)
                close(p->pending[i]);
            p->npending = 0;
        }
    }
    pthread_mutex_unlock(&pipes_lock);
}

/* \\.\pipe\NAME -> ${TMPDIR:-/tmp}/pipe_NAME. Returns 0 or a Win32 error code. */
static DWORD socket_path(const char *name, char *out, size_t size)
{
    static const char prefix[] = "\\\\.\\pipe\\";
    size_t plen = sizeof prefix - 1;
    if (name == NULL || strncasecmp(name, prefix, plen) != 0 || name[plen] == '\0')
        return ERROR_INVALID_NAME;
    char dir[4096];
    temp_dir(dir, sizeof dir);
    int n = snprintf(out, size, "%s/pipe_%s", dir, name + plen);
    if (n < 0 || (size_t)n >= size)
        return ERROR_FILENAME_EXCED_RANGE;
    for (char *c = out + strlen(dir) + 1; *c; c++)
        if (*c == '\\' || *c == '/')
            *c = '_';
    return 0;
}

/* Is somebody listening on the socket file at path? Removes it when it is a stale socket. Returns 0 or an error. */
static DWORD clear_stale(const char *path)
{
    struct stat st;
    if (lstat(path, &st) != 0)
        return 0;
    if (!S_ISSOCK(st.st_mode))
        return ERROR_ACCESS_DENIED; /* not ours to remove */
    int fd = socket(AF_UNIX, SOCK_STREAM | SOCK_CLOEXEC, 0);
    if (fd < 0)
        return from_errno(errno);
    struct sockaddr_un addr;
    memset(&addr, 0, sizeof addr);
    addr.sun_family = AF_UNIX;
    memcpy(addr.sun_path, path, strlen(path) + 1); /* fits: socket_path checked */
    int r = connect(fd, (struct sockaddr *)&addr, sizeof addr);
    int e = errno;
    close(fd);
    if (r == 0 || e == EAGAIN)
        return ERROR_PIPE_BUSY; /* a live server (another process) has this pipe */
    if (e == ECONNREFUSED && unlink(path) != 0 && errno != ENOENT)
        return from_errno(errno);
    return 0;
}

EXPORT HANDLE CreateNamedPipe(const char *name, DWORD openMode, DWORD pipeMode, DWORD maxInstances,
                              DWORD outBufferSize, DWORD inBufferSize, DWORD defaultTimeOut, void *security)
{
    (void)outBufferSize; (void)inBufferSize; (void)defaultTimeOut; (void)security;
    char path[sizeof(((struct sockaddr_un *)0)->sun_path)];
    DWORD err = socket_path(name, path, sizeof path);
    if (err) {
        fail(err);
        return INVALID_HANDLE_VALUE;
    }
    if ((openMode & PIPE_ACCESS_MASK) == 0 || maxInstances == 0 || maxInstances > PIPE_UNLIMITED_INSTANCES) {
        fail(ERROR_INVALID_PARAMETER);
        return INVALID_HANDLE_VALUE;
    }
    if ((openMode & FILE_FLAG_OVERLAPPED) || (pipeMode & (PIPE_NOWAIT | PIPE_READMODE_MESSAGE | PIPE_TYPE_MESSAGE))) {
        fail(ERROR_NOT_SUPPORTED);
        return INVALID_HANDLE_VALUE;
    }

    pthread_mutex_lock(&pipes_lock);
    int slot = -1, instances = 0, shared_fd = -1;
    ino_t ino = 0;
    for (int i = 0; i < MAX_PIPES; i++) {
        if (!pipes[i].used) {
            if (slot < 0)
                slot = i;
        } else if (!pipes[i].closing && strcmp(pipes[i].path, path) == 0) {
            instances++;
            shared_fd = pipes[i].listen_fd;
            ino = pipes[i].ino;
        }
    }
    if (slot < 0) {
        pthread_mutex_unlock(&pipes_lock);
        fail(ERROR_NOT_ENOUGH_MEMORY);
        return INVALID_HANDLE_VALUE;
    }
    if (instances > 0 && ((openMode & FILE_FLAG_FIRST_PIPE_INSTANCE) || instances >= (int)maxInstances)) {
        pthread_mutex_unlock(&pipes_lock);
        fail((openMode & FILE_FLAG_FIRST_PIPE_INSTANCE) ? ERROR_ACCESS_DENIED : ERROR_PIPE_BUSY);
        return INVALID_HANDLE_VALUE;
    }

    int fd;
    if (instances > 0) {
        /* Another instance of this name in this process: accept on the same listening socket. */
        fd = fcntl(shared_fd, F_DUPFD_CLOEXEC, 0);
        if (fd < 0) {
            err = from_errno(errno);
            goto failed;
        }
    } else {
        err = clear_stale(path);
        if (err)
            goto failed;
        fd = socket(AF_UNIX, SOCK_STREAM | SOCK_CLOEXEC, 0);
        if (fd < 0) {
            err = from_errno(errno);
            goto failed;
        }
        struct sockaddr_un addr;
        memset(&addr, 0, sizeof addr);
        addr.sun_family = AF_UNIX;
        memcpy(addr.sun_path, path, strlen(path) + 1); /* fits: socket_path checked */
        struct stat st;
        /* Non-blocking listener: ConnectNamedPipe waits in poll() beside the wake eventfd, then accepts. */
        if (bind(fd, (struct sockaddr *)&addr, sizeof addr) != 0 || listen(fd, 16) != 0 || stat(path, &st) != 0 ||
            fcntl(fd, F_SETFL, fcntl(fd, F_GETFL) | O_NONBLOCK) != 0) {
            err = from_errno(errno);
            close(fd);
            goto failed;
        }
        ino = st.st_ino;
    }

    int wake = eventfd(0, EFD_CLOEXEC | EFD_NONBLOCK);
    if (wake < 0) {
        err = from_errno(errno);
        if (instances == 0)
            unlink(path);
        close(fd);
        goto failed;
    }
    struct pipe *p = &pipes[slot];
    memset(p, 0, sizeof *p);
    p->used = 1;
    p->listen_fd = fd;
    p->wake_fd = wake;
    p->conn_fd = -1;
    p->ino = ino;
    snprintf(p->path, sizeof p->path, "%s", path);
    pthread_mutex_unlock(&pipes_lock);
    succeed();
    return slot_handle(slot);

failed:
    pthread_mutex_unlock(&pipes_lock);
    fail(err);
    return INVALID_HANDLE_VALUE;
}

/* Has the client of an accepted connection closed its end (EOF pending, nothing left to read)? */
static int peer_gone(int fd)
{
    struct pollfd pfd = { fd, POLLIN, 0 };
    if (poll(&pfd, 1, 0) <= 0)
        return 0;
    if (pfd.revents & (POLLHUP | POLLERR))
        return 1;
    char c;
    return recv(fd, &c, 1, MSG_PEEK | MSG_DONTWAIT) == 0;
}

EXPORT BOOL ConnectNamedPipe(HANDLE h, void *overlapped)
{
    if (overlapped != NULL)
        return fail(ERROR_NOT_SUPPORTED);
    struct pipe *p = acquire(h);
    if (p == NULL)
        return FALSE;

    pthread_mutex_lock(&pipes_lock);
    if (p->conn_fd >= 0) {
        /* As Win32: a client is still there (ERROR_PIPE_CONNECTED), or it left and DisconnectNamedPipe
           has not been called yet (ERROR_NO_DATA). */
        DWORD code = (p->peer_closed || peer_gone(p->conn_fd)) ? ERROR_NO_DATA : ERROR_PIPE_CONNECTED;
        pthread_mutex_unlock(&pipes_lock);
        release(p);
        return fail(code);
    }
    if (p->accepting) {
        pthread_mutex_unlock(&pipes_lock);
        release(p);
        return fail(ERROR_PIPE_BUSY);
    }
    p->accepting = 1;
    int lfd = p->listen_fd, wfd = p->wake_fd;
    pthread_mutex_unlock(&pipes_lock);

    int fd = -1, e = 0;
    int stopping = 0;
    while (!is_closing(p) && !(stopping = runtime_stopping())) {
        struct pollfd pfd[2] = { { lfd, POLLIN, 0 }, { wfd, POLLIN, 0 } };
        if (poll(pfd, 2, -1) < 0) {
            if (errno == EINTR)
                continue;
            e = errno;
            break;
        }
        if (is_closing(p) || pfd[1].revents)
            break;
        /* The accepted socket is blocking (accept4 does not pass O_NONBLOCK on). */
        fd = accept4(lfd, NULL, NULL, SOCK_CLOEXEC);
        if (fd >= 0)
            break;
        e = errno;
        if (e != EAGAIN && e != EWOULDBLOCK && e != EINTR && e != ECONNABORTED)
            break; /* EAGAIN: another instance of the name took this client */
    }

    pthread_mutex_lock(&pipes_lock);
    p->accepting = 0;
    DWORD code = 0;
    if (p->closing || (fd < 0 && stopping)) {
        if (fd >= 0)
            close(fd);
        code = ERROR_OPERATION_ABORTED;
    } else if (fd < 0) {
        code = from_errno(e);
    } else {
        p->conn_fd = fd;
        p->peer_closed = 0;
    }
    pthread_mutex_unlock(&pipes_lock);
    release(p);
    return code ? fail(code) : succeed();
}

/* The connection to use for reading or writing, or -1 with the Win32 error in *code. Called with pipes_lock. */
static int connection_locked(struct pipe *p, DWORD *code)
{
    if (p->conn_fd < 0) {
        *code = p->accepting ? ERROR_PIPE_LISTENING : ERROR_PIPE_NOT_CONNECTED;
        return -1;
    }
    if (p->peer_closed) {
        *code = ERROR_BROKEN_PIPE;
        return -1;
    }
    return p->conn_fd;
}

EXPORT BOOL ReadFile(HANDLE h, void *buffer, DWORD toRead, DWORD *wasRead, void *overlapped)
{
    if (wasRead != NULL)
        *wasRead = 0;
    if (overlapped != NULL)
        return fail(ERROR_NOT_SUPPORTED);
    if (buffer == NULL && toRead > 0)
        return fail(ERROR_NOACCESS);
    struct pipe *p = acquire(h);
    if (p == NULL)
        return FALSE;

    DWORD code = 0;
    pthread_mutex_lock(&pipes_lock);
    int fd = connection_locked(p, &code);
    pthread_mutex_unlock(&pipes_lock);
    if (fd < 0) {
        release(p);
        return fail(code);
    }
    if (toRead == 0) {
        release(p);
        return succeed();
    }

    ssize_t n;
    do {
        n = recv(fd, buffer, toRead, 0);
    } while (n < 0 && errno == EINTR && !is_closing(p) && !runtime_stopping());
    int e = errno;

    pthread_mutex_lock(&pipes_lock);
    if (p->closing) {
        code = ERROR_OPERATION_ABORTED;
    } else if (p->conn_fd != fd) {
        code = ERROR_PIPE_NOT_CONNECTED; /* DisconnectNamedPipe ran meanwhile */
    } else if (n == 0 || (n < 0 && (e == ECONNRESET || e == EPIPE))) {
        p->peer_closed = 1;
        code = ERROR_BROKEN_PIPE;
    } else if (n < 0) {
        code = from_errno(e);
    }
    pthread_mutex_unlock(&pipes_lock);
    release(p);
    if (code)
        return fail(code);
    if (wasRead != NULL)
        *wasRead = (DWORD)n;
    return succeed();
}

EXPORT BOOL WriteFile(HANDLE h, const void *buffer, DWORD toWrite, DWORD *written, void *overlapped)
{
    if (written != NULL)
        *written = 0;
    if (overlapped != NULL)
        return fail(ERROR_NOT_SUPPORTED);
    if (buffer == NULL && toWrite > 0)
        return fail(ERROR_NOACCESS);
    struct pipe *p = acquire(h);
    if (p == NULL)
        return FALSE;

    DWORD code = 0;
    pthread_mutex_lock(&pipes_lock);
    int fd = connection_locked(p, &code);
    if (code == ERROR_BROKEN_PIPE)
        code = ERROR_NO_DATA; /* Win32 WriteFile to a pipe whose client left: "The pipe is being closed." */
    pthread_mutex_unlock(&pipes_lock);
    if (fd < 0) {
        release(p);
        return fail(code);
    }

    size_t done = 0;
    while (done < toWrite && !is_closing(p)) {
        ssize_t n = send(fd, (const char *)buffer + done, toWrite - done, MSG_NOSIGNAL);
        if (n < 0) {
            if (errno == EINTR && !runtime_stopping())
                continue;
            code = (errno == EPIPE || errno == ECONNRESET) ? ERROR_NO_DATA : from_errno(errno);
            break;
        }
        done += (size_t)n;
    }
    if (code == 0 && is_closing(p))
        code = ERROR_OPERATION_ABORTED;
    release(p);
    if (written != NULL)
        *written = (DWORD)done;
    return code ? fail(code) : succeed();
}

/* Data written to a Unix socket stays readable by the client even after we close it, so there is nothing to
   wait for (Win32 waits until the client has read everything, because DisconnectNamedPipe drops unread data). */
EXPORT BOOL FlushFileBuffers(HANDLE h)
{
    struct pipe *p = acquire(h);
    if (p == NULL)
        return FALSE;
    DWORD code = 0;
    pthread_mutex_lock(&pipes_lock);
    int fd = connection_locked(p, &code);
    pthread_mutex_unlock(&pipes_lock);
    release(p);
    return fd < 0 ? fail(code) : succeed();
}

EXPORT BOOL DisconnectNamedPipe(HANDLE h)
{
    struct pipe *p = acquire(h);
    if (p == NULL)
        return FALSE;
    pthread_mutex_lock(&pipes_lock);
    if (p->conn_fd >= 0) {
        retire_fd_locked(p, p->conn_fd);
        p->conn_fd = -1;
    }
    p->peer_closed = 0;
    pthread_mutex_unlock(&pipes_lock);
    release(p);
    return succeed();
}

EXPORT BOOL CloseHandle(HANDLE h)
{
    if (h == CURRENT_PROCESS_PSEUDO_HANDLE || h == FAKE_TOKEN_HANDLE)
        return succeed();
    int slot = handle_slot(h);
    pthread_mutex_lock(&pipes_lock);
    if (slot < 0 || !pipes[slot].used || pipes[slot].closing) {
        pthread_mutex_unlock(&pipes_lock);
        return fail(ERROR_INVALID_HANDLE);
    }
    struct pipe *p = &pipes[slot];
    __atomic_store_n(&p->closing, 1, __ATOMIC_RELEASE);
    /* Wake threads waiting on this handle for a client (eventfd) or in recv() (shutdown); they see `closing`
       and return FALSE with ERROR_OPERATION_ABORTED. */
    uint64_t one = 1;
    if (write(p->wake_fd, &one, sizeof one) < 0) { /* cannot fail short of a bug; nothing to do */ }
    if (p->conn_fd >= 0)
        shutdown(p->conn_fd, SHUT_RDWR);
    int others = 0;
    for (int i = 0; i < MAX_PIPES; i++)
        if (i != slot && pipes[i].used && !pipes[i].closing && strcmp(pipes[i].path, p->path) == 0)
            others++;
    if (others == 0) {
        /* Last instance of the name: nobody may connect any more. */
        shutdown(p->listen_fd, SHUT_RDWR);
        struct stat st;
        if (lstat(p->path, &st) == 0 && S_ISSOCK(st.st_mode) && st.st_ino == p->ino)
            unlink(p->path);
    }
    if (p->refs == 0)
        destroy_locked(p);
    pthread_mutex_unlock(&pipes_lock);
    return succeed();
}

/* At a normal exit, remove the socket files of pipes still open (a killed process leaves them: the next
   CreateNamedPipe of the name removes such a stale file). */
__attribute__((destructor)) static void remove_socket_files(void)
{
    /* trylock: at exit Mono may have suspended a thread that holds the lock. */
    if (pthread_mutex_trylock(&pipes_lock) != 0)
        return;
    for (int i = 0; i < MAX_PIPES; i++) {
        struct stat st;
        if (pipes[i].used && lstat(pipes[i].path, &st) == 0 && S_ISSOCK(st.st_mode) && st.st_ino == pipes[i].ino)
            unlink(pipes[i].path);
    }
    pthread_mutex_unlock(&pipes_lock);
}

/* ---------------------------------------------------------------- process, token, privileges */

EXPORT HANDLE GetCurrentProcess(void)
{
    return CURRENT_PROCESS_PSEUDO_HANDLE;
}

EXPORT BOOL OpenProcessToken(HANDLE process, DWORD desiredAccess, HANDLE *token)
{
    (void)process; (void)desiredAccess;
    if (token == NULL)
        return fail(ERROR_NOACCESS);
    *token = FAKE_TOKEN_HANDLE;
    return succeed();
}

typedef struct {
    DWORD LowPart;
    int32_t HighPart;
} LUID;

/* Values of the well-known privileges as Windows numbers them. */
static const struct { const char *name; DWORD luid; } privileges[] = {
    { "SeCreateTokenPrivilege", 2 }, { "SeAssignPrimaryTokenPrivilege", 3 }, { "SeLockMemoryPrivilege", 4 },
    { "SeIncreaseQuotaPrivilege", 5 }, { "SeTcbPrivilege", 7 }, { "SeSecurityPrivilege", 8 },
    { "SeTakeOwnershipPrivilege", 9 }, { "SeLoadDriverPrivilege", 10 }, { "SeSystemProfilePrivilege", 11 },
    { "SeSystemtimePrivilege", 12 }, { "SeBackupPrivilege", 17 }, { "SeRestorePrivilege", 18 },
    { "SeShutdownPrivilege", 19 }, { "SeDebugPrivilege", 20 }, { "SeSystemEnvironmentPrivilege", 22 },
    { "SeChangeNotifyPrivilege", 23 }, { "SeRemoteShutdownPrivilege", 24 },
};

EXPORT BOOL LookupPrivilegeValue(const char *systemName, const char *name, LUID *luid)
{
    (void)systemName;
    if (name == NULL || luid == NULL)
        return fail(ERROR_INVALID_PARAMETER);
    for (size_t i = 0; i < sizeof privileges / sizeof privileges[0]; i++) {
        if (strcasecmp(privileges[i].name, name) == 0) {
            luid->LowPart = privileges[i].luid;
            luid->HighPart = 0;
            return succeed();
        }
    }
    return fail(ERROR_NO_SUCH_PRIVILEGE);
}

EXPORT BOOL AdjustTokenPrivileges(HANDLE token, BOOL disableAll, void *newState, DWORD bufferLength,
                                  void *previousState, DWORD *returnLength)
{
    (void)token; (void)disableAll; (void)newState;
    if (previousState != NULL && bufferLength >= sizeof(DWORD))
        *(DWORD *)previousState = 0; /* TOKEN_PRIVILEGES with PrivilegeCount 0: nothing was changed */
    if (returnLength != NULL)
        *returnLength = previousState != NULL ? (DWORD)sizeof(DWORD) : 0;
    last_error = ERROR_SUCCESS; /* as Win32: success with every privilege assigned */
    return succeed();
}

/* ---------------------------------------------------------------- shutdown request (never acted on) */

static void append_quoted(char *out, size_t size, const char *s)
{
    size_t n = strlen(out);
    if (s == NULL) {
        snprintf(out + n, size - n, "(null)");
        return;
    }
    if (n + 1 < size)
        out[n++] = '"';
    for (const unsigned char *c = (const unsigned char *)s; *c && n + 5 < size; c++) {
        if (*c == '"' || *c == '\\') {
            out[n++] = '\\';
            out[n++] = (char)*c;
        } else if (*c == '\n') {
            out[n++] = '\\'; out[n++] = 'n';
        } else if (*c == '\r') {
            out[n++] = '\\'; out[n++] = 'r';
        } else if (*c == '\t') {
            out[n++] = '\\'; out[n++] = 't';
        } else if (*c < 0x20 || *c == 0x7f) {
            n += (size_t)snprintf(out + n, size - n, "\\x%02x", *c);
        } else {
            out[n++] = (char)*c;
        }
    }
    if (n + 1 < size)
        out[n++] = '"';
    out[n] = '\0';
}

EXPORT BOOL InitiateSystemShutdownEx(const char *machineName, const char *message, DWORD timeout,
                                     BOOL forceAppsClosed, BOOL rebootAfterShutdown, DWORD reason)
{
    char dir[4096], path[4200], line[8192];
    temp_dir(dir, sizeof dir);
    snprintf(path, sizeof path, "%s/InstHost-shutdown-request.txt", dir);

    char stamp[32];
    time_t now = time(NULL);
    struct tm tm;
    gmtime_r(&now, &tm);
    strftime(stamp, sizeof stamp, "%Y-%m-%dT%H:%M:%SZ", &tm);

    snprintf(line, sizeof line, "%s pid=%ld InitiateSystemShutdownEx machine=", stamp, (long)getpid());
    append_quoted(line, sizeof line - 128, machineName);
    size_t n = strlen(line);
    snprintf(line + n, sizeof line - n, " message=");
    append_quoted(line, sizeof line - 128, message);
    n = strlen(line);
    snprintf(line + n, sizeof line - n, " timeout=%u force=%d reboot=%d reason=0x%08X\n",
             timeout, forceAppsClosed ? 1 : 0, rebootAfterShutdown ? 1 : 0, reason);

    int fd = open(path, O_WRONLY | O_CREAT | O_APPEND | O_CLOEXEC, 0644);
    if (fd < 0)
        return fail(from_errno(errno));
    size_t len = strlen(line);
    ssize_t w = write(fd, line, len);
    int e = errno;
    close(fd);
    if (w != (ssize_t)len)
        return fail(w < 0 ? from_errno(e) : ERROR_GEN_FAILURE);
    return succeed();
}

/* The ANSI names, as Win32 exports them beside the plain ones (Mono tries NAME, then NAMEA). */
EXPORT HANDLE CreateNamedPipeA(const char *, DWORD, DWORD, DWORD, DWORD, DWORD, DWORD, void *)
    __attribute__((alias("CreateNamedPipe")));
EXPORT BOOL LookupPrivilegeValueA(const char *, const char *, LUID *) __attribute__((alias("LookupPrivilegeValue")));
EXPORT BOOL InitiateSystemShutdownExA(const char *, const char *, DWORD, BOOL, BOOL, DWORD)
    __attribute__((alias("InitiateSystemShutdownEx")));
