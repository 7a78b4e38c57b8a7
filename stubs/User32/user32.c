/*
 * Stand-in for the one User32 call that Mono lacks: RegisterWindowMessageA. Built as libUser32.so
 * beside the plug-in. Each new name gets the next id from 0xC000 up; a name seen before gets its id.
 */
#include <stdlib.h>
#include <string.h>

static char *names[0x3FFF];
static unsigned int count;

unsigned int RegisterWindowMessageA(const char *name)
{
	unsigned int i;
	for (i = 0; i < count; i++)
		if (strcmp(names[i], name) == 0)
			return 0xC000 + i;
	if (count == sizeof names / sizeof names[0])
		return 0;
	names[count] = strdup(name);
	return 0xC000 + count++;
}
