/*
 * Plain stand-in for the Windows user32 functions that the library imports
 * (src/Helpers/HelpersNativeMethods.cs), built into libuser32.so for Mono on Linux. The host's
 * window manager is not rebuilt: these only let the code run.
 */
#include <stdint.h>

#define MAX_ITEMS 64

static struct { void *menu; int item; int state; } items[MAX_ITEMS];
static int item_count;

/* No window here handles the message. */
unsigned int SendMessage(void *window, unsigned int message, unsigned int wparam, unsigned int lparam)
{
	return 0;
}

/* The window's handle stands for its system menu. */
void *GetSystemMenu(void *window, int revert)
{
	return window ? window : (void *)(intptr_t)1;
}

/* Stores the item's new state and returns its previous one; an item starts enabled (0). */
int EnableMenuItem(void *menu, int item, int enable)
{
	int i, previous;
	for (i = 0; i < item_count && (items[i].menu != menu || items[i].item != item); i++)
		;
	if (i == item_count) {
		if (item_count == MAX_ITEMS)
			return -1;
		items[item_count].menu = menu;
		items[item_count].item = item;
		items[item_count++].state = 0;
	}
	previous = items[i].state;
	items[i].state = enable;
	return previous;
}
