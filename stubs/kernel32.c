/*
 * Stand-in for the kernel32.dll memory calls of Form1.MinimizeMemoryUsage, built into
 * libkernel32.so for Mono on Linux (App.config maps kernel32.dll to it). Linux has no working set
 * or process heap of this kind to trim: every call succeeds and does nothing.
 */
#include <stddef.h>

static char currentProcess, processHeap;

void *GetCurrentProcess(void) { return &currentProcess; }
void *SetProcessWorkingSetSize(void *hProcess, size_t dwMinimumWorkingSetSize, size_t dwMaximumWorkingSetSize) { return (void *)1; }
void *GetProcessHeap(void) { return &processHeap; }
int HeapLock(void *hHeap) { return 1; }
int HeapCompact(void *hHeap, unsigned int dwFlags) { return 4096; }
int HeapUnlock(void *hHeap) { return 1; }
