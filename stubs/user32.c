// Stand-in for the three functions of Windows' user32.dll that MainForm calls, on X11 (Xlib).
// Mono looks for user32.dll as libuser32.so beside the exe; the build compiles it there.
// A hotkey is a key grab on the root window, read on a display connection of its own; each
// press is posted to the registering window as WM_HOTKEY through Mono's X11 driver.
#include <X11/Xlib.h>
#include <pthread.h>
#include <ctype.h>

#define WM_HOTKEY 0x0312
#define MOD_ALT 0x0001
#define MOD_CONTROL 0x0002
#define MOD_SHIFT 0x0004
#define MAX_HOTKEYS 64

struct hotkey
{
    Window hWnd;
    int id;
    unsigned int iMods;
    KeyCode kcKey;
};

static Display *dpy;
static Atom atomPost;
static struct hotkey arrHotkeys[MAX_HOTKEYS];
static int iHotkeys;

//reads the grabbed presses and posts WM_HOTKEY to every window registered for them
static void *ReadHotkeys(void *arg)
{
    XEvent ev;
    for (;;)
    {
        XNextEvent(dpy, &ev);
        if (ev.type != KeyPress)
            continue;
        for (int i = 0; i < iHotkeys; i++)
        {
            if (arrHotkeys[i].kcKey != ev.xkey.keycode || arrHotkeys[i].iMods != (ev.xkey.state & (ShiftMask | ControlMask | Mod1Mask)))
                continue;
            XEvent msg = { 0 };
            msg.xclient.type = ClientMessage;
            msg.xclient.window = arrHotkeys[i].hWnd;
            msg.xclient.message_type = atomPost;
            msg.xclient.format = 32;
            msg.xclient.data.l[0] = arrHotkeys[i].hWnd;
            msg.xclient.data.l[1] = WM_HOTKEY;
            msg.xclient.data.l[2] = arrHotkeys[i].id;
            XSendEvent(dpy, arrHotkeys[i].hWnd, False, 0, &msg);
        }
        XFlush(dpy);
    }
    return NULL;
}

int RegisterHotKey(Window hWnd, int id, int modifier, int vk)
{
    pthread_t thrReader;
    if (dpy == NULL)
    {
        XInitThreads();
        if ((dpy = XOpenDisplay(NULL)) == NULL)
            return 0;
        atomPost = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
        pthread_create(&thrReader, NULL, ReadHotkeys, NULL);
    }
    if (iHotkeys == MAX_HOTKEYS)
        return 0;

    //Windows' virtual keys 'A' to 'Z' and '0' to '9' are X's key symbols 'a' to 'z' and '0' to '9'
    struct hotkey hk = { hWnd, id, 0, XKeysymToKeycode(dpy, tolower(vk)) };
    if (modifier & MOD_ALT)
        hk.iMods |= Mod1Mask;
    if (modifier & MOD_CONTROL)
        hk.iMods |= ControlMask;
    if (modifier & MOD_SHIFT)
        hk.iMods |= ShiftMask;
    arrHotkeys[iHotkeys++] = hk;
    XGrabKey(dpy, hk.kcKey, hk.iMods, DefaultRootWindow(dpy), False, GrabModeAsync, GrabModeAsync);
    XFlush(dpy);
    return 1;
}

int UnregisterHotKey(Window hWnd, int id)
{
    for (int i = 0; i < iHotkeys; i++)
    {
        if (arrHotkeys[i].hWnd == hWnd && arrHotkeys[i].id == id)
        {
            XUngrabKey(dpy, arrHotkeys[i].kcKey, arrHotkeys[i].iMods, DefaultRootWindow(dpy));
            XFlush(dpy);
            arrHotkeys[i] = arrHotkeys[--iHotkeys];
            return 1;
        }
    }
    return 0;
}

//raises the top-level window that holds hWnd
int SetForegroundWindow(Window hWnd)
{
    Window root, parent, *children;
    unsigned int iChildren;
    if (dpy == NULL)
        return 0;
    while (XQueryTree(dpy, hWnd, &root, &parent, &children, &iChildren))
    {
        XFree(children);
        if (parent == root)
            break;
        hWnd = parent;
    }
    XRaiseWindow(dpy, hWnd);
    XFlush(dpy);
    return 1;
}
