/* Plain native stand-in for the Windows CE system functions (coredll) that frmMain imports.
   The wake-up booking is printed to standard error, windows are X windows found by title,
   and the device's My Documents is \My Documents. */

#include <stdio.h>
#include <string.h>
#include <stdint.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

typedef struct
{
	unsigned short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

#define CSIDL_PERSONAL 0x0005

/* books the program to run at the time given, or cancels its booking when the time is null */
int CeRunAppAtTime(const char *pwszAppName, const SYSTEMTIME *lpTime)
{
	if(lpTime == NULL)
		fprintf(stderr, "wake-up cancelled for %s\n", pwszAppName);
	else
		fprintf(stderr, "wake-up booked for %s at %04d-%02d-%02d %02d:%02d\n", pwszAppName,
			lpTime->wYear, lpTime->wMonth, lpTime->wDay, lpTime->wHour, lpTime->wMinute);
	return 1;
}

static Window myFindWindow(Display *display, Window window, const char *title)
{
	char *name = NULL;
	Window root, parent, *children = NULL, found = 0;
	unsigned int count, i;
	XWindowAttributes attributes;

	/* pop-ups such as the tray icon's tool tip are passed over */
	if(XGetWindowAttributes(display, window, &attributes) && !attributes.override_redirect
		&& XFetchName(display, window, &name) && name != NULL)
	{
		if(strcmp(name, title) == 0)
			found = window;
		XFree(name);
	}
	if(found == 0 && XQueryTree(display, window, &root, &parent, &children, &count))
	{
		for(i = 0; i < count && found == 0; i++)
			found = myFindWindow(display, children[i], title);
		if(children != NULL)
			XFree(children);
	}
	return found;
}

/* the first X window whose title is lpWindowName, or 0 */
intptr_t FindWindow(const char *lpClassName, const char *lpWindowName)
{
	Window found;
	Display *display = XOpenDisplay(NULL);
	if(display == NULL)
		return 0;
	found = myFindWindow(display, DefaultRootWindow(display), lpWindowName);
	XCloseDisplay(display);
	return (intptr_t)found;
}

/* raises the window and asks the window manager to activate it */
int SetForegroundWindow(intptr_t hWnd)
{
	XEvent event;
	Display *display = XOpenDisplay(NULL);
	if(display == NULL || hWnd == 0)
		return 0;
	memset(&event, 0, sizeof(event));
	event.xclient.type = ClientMessage;
	event.xclient.window = (Window)hWnd;
	event.xclient.message_type = XInternAtom(display, "_NET_ACTIVE_WINDOW", False);
	event.xclient.format = 32;
	event.xclient.data.l[0] = 2;
	XSendEvent(display, DefaultRootWindow(display), False, SubstructureRedirectMask | SubstructureNotifyMask, &event);
	XRaiseWindow(display, (Window)hWnd);
	XCloseDisplay(display);
	return 1;
}

/* the device's special folders: \My Documents for CSIDL_PERSONAL */
int SHGetSpecialFolderPath(int hwndOwner, uint16_t *lpszPath, unsigned int nFolder, int fCreate)
{
	const char *path = "\\My Documents";
	size_t i;
	if(nFolder != CSIDL_PERSONAL)
		return 0;
	for(i = 0; i <= strlen(path); i++)
		lpszPath[i] = (uint16_t)path[i];
	return 1;
}
