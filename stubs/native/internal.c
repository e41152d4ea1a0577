/* Native stand-in (not the device's plug-ins): the store (IAP_*), tracker (GA_*) and rating
 * prompt (RM_*) entry points that the game reaches through [DllImport("__Internal")].
 * Built by Game.csproj into lib__Internal.so beside the assemblies.
 * The store answers unpaid: its message queue stays empty unless a test's own call pushes a
 * message (IAP_Test_PushMessage). The *_Test_* entries exist for tests to drive and read it. */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>

#define QUEUE_MAX 64
#define LOG_MAX 8192

static char *queue[QUEUE_MAX];
static int queue_head, queue_count;
static char *product_request;
static char notified[LOG_MAX];
static char tracker[LOG_MAX];
static int store_open, launches, paused;

static char *dup_or_null(const char *s) { return s ? strdup(s) : NULL; }

static void append(char *log, const char *a, const char *b)
{
    size_t n = strlen(log);
    if (n + strlen(a) + (b ? strlen(b) : 0) + 3 >= LOG_MAX) return;
    strcat(log, a);
    if (b) { strcat(log, " "); strcat(log, b); }
    strcat(log, "\n");
}

/* store */
void IAP_Initialize(void) { store_open = 1; }
void IAP_Destroy(void) { store_open = 0; }
int IAP_IsAvailable(void) { return store_open; }
void IAP_RequestProductList(const char *json) { free(product_request); product_request = dup_or_null(json); }
char *IAP_GetProductList(void) { return strdup("[]"); }
int IAP_Buy(const char *productID) { (void)productID; return 0; }
int IAP_RestoreTransactions(void) { return 0; }
int IAP_IsRestoring(void) { return 0; }
void IAP_NotifyTransaction(const char *id) { append(notified, id, NULL); }

char *IAP_PopMessage(void)
{
    if (queue_count == 0) return NULL;
    char *m = queue[queue_head];
    queue[queue_head] = NULL;
    queue_head = (queue_head + 1) % QUEUE_MAX;
    queue_count--;
    return m; /* the runtime frees the returned string */
}

void IAP_Test_PushMessage(const char *message)
{
    if (queue_count == QUEUE_MAX) return;
    queue[(queue_head + queue_count) % QUEUE_MAX] = strdup(message);
    queue_count++;
}
char *IAP_Test_ProductRequest(void) { return dup_or_null(product_request); }
char *IAP_Test_Notified(void) { return strdup(notified); }

/* tracker */
void GA_StartTracker(const char *version, int period, int log) { (void)period; (void)log; append(tracker, "start", version); }
void GA_TrackEvent(const char *category, const char *action, const char *label, int value)
{
    char buf[512];
    snprintf(buf, sizeof buf, "%s/%s/%s/%d", category ? category : "", action ? action : "", label ? label : "", value);
    append(tracker, "event", buf);
}
void GA_TrackPage(const char *page) { append(tracker, "page", page); }
void GA_Dispatch(void) { append(tracker, "dispatch", NULL); }
void GA_Stop(void) { append(tracker, "stop", NULL); }
char *GA_Test_Log(void) { return strdup(tracker); }

/* rating prompt */
void RM_AppLaunched(void) { launches++; }
void RM_Pause(int pause) { paused = pause; }
int RM_DidSignificantEvent(void) { return 0; }
int RM_IsRating(void) { return 0; }
void RM_RateNow(void) { }
int RM_Test_LaunchCount(void) { return launches; }

/* resets every record between tests */
void Native_Test_Reset(void)
{
    while (queue_count) free(IAP_PopMessage());
    free(product_request); product_request = NULL;
    notified[0] = tracker[0] = 0;
    store_open = launches = paused = 0;
}
