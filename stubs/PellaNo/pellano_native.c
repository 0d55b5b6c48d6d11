/* Stand-in for the PellaNo SDK's native layer, which PellaNoSdk.cs reaches through
 * DllImport("__Internal"); .NET loads it as lib__Internal.so from the app folder.
 * It keeps the log level and calls a listener only during the call that hands it in
 * (the runtime may collect that delegate afterwards). The install's global id is made
 * once and kept in a file beside this library; when that file cannot be written, it is
 * kept for the process only. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* obrario.LogLevel */
enum { kLogLevelNone, kLogLevelFatal, kLogLevelError, kLogLevelWarn,
       kLogLevelInfo, kLogLevelDebug, kLogLevelAll };

typedef bool (*LoggerListener)(int logLevel, const char *tag, const char *msg);
typedef void (*GlobalIdListener)(const char *globalId, void *param);

static const char *const level_names[] = {
    "None", "Fatal", "Error", "Warn", "Info", "Debug", "All"
};

static int log_level = kLogLevelNone;
static char global_id[37];

/* A line that passes the level goes to the listener; with no listener, or when the
 * listener answers true, the default logger (stderr) writes it too. */
static void log_line(LoggerListener listener, int level, const char *msg)
{
    if (level > log_level)
        return;
    if (listener == NULL || listener(level, "PellaNo", msg))
        fprintf(stderr, "PellaNo %s: %s\n", level_names[level], msg);
}

void PellaNoSdk_setLogLevel(int logLevel, LoggerListener listener)
{
    char msg[128];
    int was = log_level;

    log_level = logLevel < kLogLevelNone ? kLogLevelNone
              : logLevel > kLogLevelAll ? kLogLevelAll : logLevel;
    snprintf(msg, sizeof msg, "PellaNoSdk_setLogLevel(%d, %p)", logLevel, (void *)listener);
    log_line(listener, kLogLevelAll, msg);
    if (!global_id[0])
        log_line(listener, kLogLevelWarn, "no global id yet");
    snprintf(msg, sizeof msg, "log level %s (was %s)", level_names[log_level], level_names[was]);
    log_line(listener, kLogLevelInfo, msg);
    snprintf(msg, sizeof msg, "global id %s", global_id[0] ? global_id : "not made yet");
    log_line(listener, kLogLevelDebug, msg);
}

void PellaNoSdk_enableLogLevel(void)
{
    log_level = kLogLevelAll;
}

/* The id file: "pellano_global_id" in the folder of this library. */
static bool id_file_path(char *path, size_t size)
{
    Dl_info info;
    const char *slash;

    if (!dladdr((void *)id_file_path, &info) || info.dli_fname == NULL)
        return false;
    slash = strrchr(info.dli_fname, '/');
    return slash != NULL && snprintf(path, size, "%.*s/pellano_global_id",
                    (int)(slash - info.dli_fname), info.dli_fname) < (int)size;
}

/* A random (version 4) UUID. */
static bool make_uuid(char *out)
{
    unsigned char b[16];
    FILE *f = fopen("/dev/urandom", "rb");
    bool ok = f != NULL && fread(b, 1, sizeof b, f) == sizeof b;

    if (f != NULL)
        fclose(f);
    if (!ok)
        return false;
    b[6] = (b[6] & 0x0f) | 0x40;
    b[8] = (b[8] & 0x3f) | 0x80;
    sprintf(out, "%02x%02x%02x%02x-%02x%02x-%02x%02x-%02x%02x-%02x%02x%02x%02x%02x%02x",
            b[0], b[1], b[2], b[3], b[4], b[5], b[6], b[7],
            b[8], b[9], b[10], b[11], b[12], b[13], b[14], b[15]);
    return true;
}

static void load_or_make_global_id(void)
{
    char path[4096], kept[64], msg[4200];
    bool have_path = id_file_path(path, sizeof path);
    FILE *f = have_path ? fopen(path, "r") : NULL;

    if (f != NULL) {
        if (fgets(kept, sizeof kept, f) != NULL && strlen(kept) >= 36 && kept[8] == '-') {
            memcpy(global_id, kept, 36);
            global_id[36] = '\0';
        }
        fclose(f);
        if (global_id[0]) {
            log_line(NULL, kLogLevelDebug, "global id read from the install");
            return;
        }
    }
    if (!make_uuid(global_id)) {
        global_id[0] = '\0';
        log_line(NULL, kLogLevelError, "global id not made: no random source");
        return;
    }
    f = have_path ? fopen(path, "w") : NULL;
    if (f != NULL && fprintf(f, "%s\n", global_id) > 0 && fclose(f) == 0) {
        snprintf(msg, sizeof msg, "global id made and kept in %s", path);
        log_line(NULL, kLogLevelInfo, msg);
    } else {
        log_line(NULL, kLogLevelWarn, "global id made, kept for this process only");
    }
}

void PellaNoSdk_setGlobalIdListener(GlobalIdListener listener, void *param)
{
    if (!global_id[0])
        load_or_make_global_id();
    if (listener != NULL && global_id[0])
        listener(global_id, param);
}

/* obrario.ErrorCode; the caller's runtime frees the returned text. */
char *Types_toHumanReadable(int errorCode)
{
    static const char *const texts[] = {
        "No error: the call did what was asked.",
        "The SDK is not initialised yet: call sdkInitialize first.",
        "The service cannot be reached: check the network connection.",
        "The download could not be started.",
        "That alias is already taken by another account.",
        "A download is already running: wait for it to finish.",
        "No item with that id exists.",
        "The full game is already unlocked.",
        "No product is available to buy.",
        "That offer is already on screen."
    };
    char unknown[48];

    if (errorCode >= 0 && errorCode < (int)(sizeof texts / sizeof texts[0]))
        return strdup(texts[errorCode]);
    snprintf(unknown, sizeof unknown, "Unknown error code %d.", errorCode);
    return strdup(unknown);
}
