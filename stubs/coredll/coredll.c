/* Stand-in for MessageBox of coredll.dll (the Windows CE system library), as AutoRun calls it.
   It does not block: it prints the caption and text on standard output and answers as a user
   who presses OK (IDOK = 1), which AutoRun reads as "yes, install" for its MB_OKCANCEL question.
   Built as libcoredll.so; AutoRun.exe.config maps coredll.dll to it for Mono. */
#include <stdio.h>

int MessageBox(void *hWnd, const char *lpText, const char *lpCaption, unsigned int uType)
{
	printf("MessageBox [%s] %s\n", lpCaption, lpText);
	fflush(stdout);
	return 1;
}
