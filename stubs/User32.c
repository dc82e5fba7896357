/* Stand-in for Windows' User32.dll, which Linux can't have: only ShowWindow,
   which ExecuteApplication imports. It shows no window; it writes the call to
   standard error and returns 0. Built into libUser32.so, where Mono finds it. */
#include <stdio.h>
#include <stdint.h>

intptr_t ShowWindow(void *hWnd, int nCmdShow) {
	fprintf(stderr, "User32 stand-in: ShowWindow(%p, %d)\n", hWnd, nCmdShow);
	return 0;
}
