/*
 * A stand-in for Windows' user32.dll and gdi32.dll, which Linux does not have.
 * It holds the seven calls that SharedDrawing makes to draw the reversible
 * outlines shown while a panel or a tab is dragged. It draws nothing: each call
 * answers success or a non-zero handle, so that a drag runs on to its end.
 * DockingSuite.dll.config maps both libraries onto it for Mono.
 */
#include <stdint.h>

static intptr_t last_handle = 0x100;
static void *selected = (void *)0x1;

static void *new_handle(void)
{
	return (void *)++last_handle;
}

/* user32 */

void *GetDCEx(void *hwnd, void *clip, int flags)
{
	return new_handle();
}

int ReleaseDC(void *hwnd, void *dc)
{
	return 1;
}

/* gdi32 */

void *SelectObject(void *dc, void *object)
{
	void *previous = selected;
	selected = object;
	return previous;
}

int PatBlt(void *dc, int left, int top, int width, int height, int rop)
{
	return 1;
}

void *CreateBitmap(int width, int height, int planes, int bits_per_pixel, const short *bits)
{
	return new_handle();
}

void *CreateBrushIndirect(const void *logbrush)
{
	return new_handle();
}

int DeleteObject(void *object)
{
	return 1;
}
