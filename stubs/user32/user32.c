/* Stand-in for the user32.dll (Windows user interface library) calls that JetCommon's Keyboard and Solnolia.JVWorkspaceView's
   workspace view make: GetKeyState, GetAsyncKeyState, GetWindowRect, MoveWindow. Mono has no user32.
   Built as libuser32.so by JetControls's project and copied beside every program and test that uses JetControls;
   Mono finds it for "user32.dll" by name.
   No key is ever held down here (a key read through Mono's own events is not seen by this library).
   Windows are Mono's handles: a window keeps the rectangle last given to it by MoveWindow. */
#include <stdint.h>

typedef struct { int32_t left, top, right, bottom; } RECT;

#define MAX_WINDOWS 256

static struct { void *hwnd; RECT rect; } windows[MAX_WINDOWS];
static int count;

short GetKeyState(int key)
{
	return 0;
}

short GetAsyncKeyState(int key)
{
	return 0;
}

/* 1 with the window's rectangle when MoveWindow placed it, else 0 and an empty rectangle. */
int GetWindowRect(void *hwnd, RECT *rect)
{
	for (int i = 0; i < count; i++)
		if (windows[i].hwnd == hwnd)
		{
			*rect = windows[i].rect;
			return 1;
		}
	rect->left = rect->top = rect->right = rect->bottom = 0;
	return 0;
}

int MoveWindow(void *hwnd, int x, int y, int width, int height, int repaint)
{
	int i = 0;
	while (i < count && windows[i].hwnd != hwnd)
		i++;
	if (i == MAX_WINDOWS)
		return 0;
	if (i == count)
		count++;
	windows[i].hwnd = hwnd;
	windows[i].rect = (RECT){ x, y, x + width, y + height };
	return 1;
}
