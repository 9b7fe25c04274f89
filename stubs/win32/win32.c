/*
 * 替代实现（stand-in）：在 Linux 上代替 MainModule.ShutdownManager 调用的 Windows API
 * （kernel32 的 GetCurrentProcess，advapi32 的 OpenProcessToken、LookupPrivilegeValue、
 * AdjustTokenPrivileges，user32 的 ExitWindowsEx）。Windows 的会话与电源管理不在此重建：
 * 这里只让代码走通，ExitWindowsEx 只在标准输出打印所请求的操作，不会注销或关机。
 * 由 src/ProcessManager.csproj 在非 Windows 系统上用 gcc 编译为 libwin32.so。
 */
#include <stdint.h>
#include <stdio.h>

#define EWX_SHUTDOWN 0x00000001
#define EWX_REBOOT   0x00000002
#define EWX_FORCE    0x00000004

/* 与 C# 的 long 返回值一致，均为 64 位 */
void *GetCurrentProcess(void)
{
    return (void *)(intptr_t)-1;  /* 当前进程的伪句柄 */
}

int64_t OpenProcessToken(void *process, int32_t access, void **token)
{
    (void)access;
    *token = process;
    return 1;
}

int64_t LookupPrivilegeValue(const char *host, const char *name, int64_t *luid)
{
    (void)host;
    (void)name;
    *luid = 19;  /* 关机特权的本地标识 */
    return 1;
}

int64_t AdjustTokenPrivileges(void *token, int32_t disableAll, void *newState,
                              int32_t length, void *previous, void *returnLength)
{
    (void)token; (void)disableAll; (void)newState;
    (void)length; (void)previous; (void)returnLength;
    return 1;
}

int64_t ExitWindowsEx(int32_t flags, int32_t reason)
{
    const char *action = "log off";
    (void)reason;
    if (flags & EWX_REBOOT)
        action = "restart";
    else if (flags & EWX_SHUTDOWN)
        action = "shut down";
    printf("ExitWindowsEx: %s%s\n", action, (flags & EWX_FORCE) ? " (force)" : "");
    fflush(stdout);
    return 1;
}
