/*
 * Stand-in for the Windows function GetConsoleWindow (kernel32.dll), which ADOMD.NET's net472 build
 * (Microsoft.AnalysisServices.AdomdClient) calls when it first makes a connection, to learn whether the process
 * shows a window. Under Mono the dll.config beside that assembly maps the call here. A process here has no
 * console window: the answer is NULL, as Windows answers for a process without one.
 */
void *GetConsoleWindow(void)
{
    return 0;
}
