/* Stand-in for the handheld device's system library coredll: only CreateProcess, as
 * CybeNex.About declares it. This machine has no device browser to start, so it prints the
 * program and the command line it was asked to start and returns nonzero. */
#include <stdio.h>

int CreateProcess(const char *pName, const char *cmdLine, void *processAttr, void *threadAttr,
	int boolInheritHandles, int dwCreationFlags, void *lpEnvironment, void *lpCurrentDir,
	unsigned char *si, void *pi)
{
	printf("CreateProcess: %s %s\n", pName, cmdLine);
	fflush(stdout);
	return 1;
}
