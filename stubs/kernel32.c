/*
 * Stand-in for the Windows kernel32 functions that the library imports (src/Helpers/IniFile.cs,
 * src/Helpers/HelpersNativeMethods.cs), built into libkernel32.so for Mono on Linux.
 * The profile functions work on real INI files; a '\' in a path is a directory separator.
 * LoadLibrary and GetProcAddress load a shared library and look up an export.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **lines; int count; } IniLines;

static void native_path(const char *path, char *out, size_t size)
{
	size_t i;
	for (i = 0; path[i] && i < size - 1; i++)
		out[i] = path[i] == '\\' ? '/' : path[i];
	out[i] = 0;
}

static char *trim(char *s)
{
	char *end;
	while (isspace((unsigned char)*s)) s++;
	end = s + strlen(s);
	while (end > s && isspace((unsigned char)end[-1])) *--end = 0;
	return s;
}

/* Reads the file into lines without their line ends; a missing file gives no lines. */
static IniLines read_lines(const char *path)
{
	IniLines ini = { NULL, 0 };
	char file[4096], *line = NULL;
	size_t cap = 0;
	ssize_t len;
	FILE *f;
	native_path(path, file, sizeof file);
	if (!(f = fopen(file, "r")))
		return ini;
	while ((len = getline(&line, &cap, f)) >= 0) {
		while (len > 0 && (line[len - 1] == '\n' || line[len - 1] == '\r')) line[--len] = 0;
		ini.lines = realloc(ini.lines, (ini.count + 1) * sizeof *ini.lines);
		ini.lines[ini.count++] = strdup(line);
	}
	free(line);
	fclose(f);
	return ini;
}

static void free_lines(IniLines *ini)
{
	for (int i = 0; i < ini->count; i++) free(ini->lines[i]);
	free(ini->lines);
}

/* The section name of a "[name]" line, written into name, or 0 when the line is no header. */
static int section_of(const char *line, char *name, size_t size)
{
	char copy[1024], *s, *end;
	snprintf(copy, sizeof copy, "%s", line);
	s = trim(copy);
	if (*s != '[' || !(end = strchr(s, ']')))
		return 0;
	*end = 0;
	snprintf(name, size, "%s", trim(s + 1));
	return 1;
}

/* The line index of the section's header, or -1. */
static int find_section(IniLines *ini, const char *section)
{
	char name[1024];
	for (int i = 0; i < ini->count; i++)
		if (section_of(ini->lines[i], name, sizeof name) && strcasecmp(name, section) == 0)
			return i;
	return -1;
}

/* Splits a "key=value" line in place; returns 0 for a line without '=' or a comment. */
static int split_entry(char *line, char **key, char **value)
{
	char *eq = strchr(line, '=');
	if (!eq || *trim(line) == ';')
		return 0;
	*eq = 0;
	*key = trim(line);
	*value = trim(eq + 1);
	return 1;
}

/* The index after the last line of the section that starts at header. */
static int section_end(IniLines *ini, int header)
{
	char name[1024];
	int i;
	for (i = header + 1; i < ini->count && !section_of(ini->lines[i], name, sizeof name); i++)
		;
	return i;
}

/* The line index of the key within the section that starts at header, or -1; value points at
   the trimmed value, split off in copy (4096 bytes). */
static int find_key(IniLines *ini, int header, const char *key, char *copy, char **value)
{
	char *k;
	int i, end = section_end(ini, header);
	for (i = header + 1; i < end; i++) {
		snprintf(copy, 4096, "%s", ini->lines[i]);
		if (split_entry(copy, &k, value) && strcasecmp(k, key) == 0)
			return i;
	}
	return -1;
}

/* Copies a NUL-separated list ending with a second NUL; when it does not fit, it is cut and
   size - 2 is returned, as Windows does. */
static unsigned int copy_list(char *list, size_t length, char *buffer, unsigned int size)
{
	if (size < 2) {
		if (size) buffer[0] = 0;
		return 0;
	}
	if (length + 1 > size) {
		memcpy(buffer, list, size - 2);
		buffer[size - 2] = buffer[size - 1] = 0;
		return size - 2;
	}
	memcpy(buffer, list, length);
	buffer[length] = 0;
	if (length == 0) buffer[1] = 0;
	return (unsigned int)length;
}

static void append(char **list, size_t *length, const char *item)
{
	size_t n = strlen(item) + 1;
	*list = realloc(*list, *length + n + 1);
	memcpy(*list + *length, item, n);
	*length += n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buffer, int size, const char *path)
{
	IniLines ini = read_lines(path);
	const char *result = def ? def : "";
	char copy[4096], *v;
	int header = find_section(&ini, section), n = 0;
	if (header >= 0 && find_key(&ini, header, key, copy, &v) >= 0)
		result = v;
	if (size > 0) {
		n = (int)strlen(result);
		if (n > size - 1) n = size - 1;
		memcpy(buffer, result, n);
		buffer[n] = 0;
	}
	free_lines(&ini);
	return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
	IniLines ini = read_lines(path);
	char file[4096], entry[4096], copy[4096], *v;
	int header = find_section(&ini, section), line, end, i;
	FILE *f;
	if (!value) value = "";
	if (header < 0) {
		snprintf(entry, sizeof entry, "[%s]", section);
		ini.lines = realloc(ini.lines, (ini.count + 1) * sizeof *ini.lines);
		ini.lines[ini.count] = strdup(entry);
		header = ini.count++;
	}
	line = find_key(&ini, header, key, copy, &v);
	if (line >= 0) {
		/* The key keeps its spelling in the file; only the value is replaced. */
		snprintf(entry, sizeof entry, "%.*s=%s", (int)(strchr(ini.lines[line], '=') - ini.lines[line]), ini.lines[line], value);
		free(ini.lines[line]);
		ini.lines[line] = strdup(entry);
	} else {
		snprintf(entry, sizeof entry, "%s=%s", key, value);
		end = section_end(&ini, header);
		ini.lines = realloc(ini.lines, (ini.count + 1) * sizeof *ini.lines);
		memmove(ini.lines + end + 1, ini.lines + end, (ini.count - end) * sizeof *ini.lines);
		ini.lines[end] = strdup(entry);
		ini.count++;
	}
	native_path(path, file, sizeof file);
	if (!(f = fopen(file, "w"))) {
		free_lines(&ini);
		return 0;
	}
	for (i = 0; i < ini.count; i++)
		fprintf(f, "%s\r\n", ini.lines[i]);
	fclose(f);
	free_lines(&ini);
	return 1;
}

unsigned int GetPrivateProfileSectionNames(char *buffer, unsigned int size, const char *path)
{
	IniLines ini = read_lines(path);
	char name[1024], *list = NULL;
	size_t length = 0;
	unsigned int result;
	for (int i = 0; i < ini.count; i++)
		if (section_of(ini.lines[i], name, sizeof name))
			append(&list, &length, name);
	result = copy_list(list, length, buffer, size);
	free(list);
	free_lines(&ini);
	return result;
}

unsigned int GetPrivateProfileSection(const char *section, char *buffer, unsigned int size, const char *path)
{
	IniLines ini = read_lines(path);
	char copy[4096], *list = NULL, *k, *v;
	size_t length = 0;
	unsigned int result;
	int header = find_section(&ini, section), end, i;
	if (header >= 0) {
		end = section_end(&ini, header);
		for (i = header + 1; i < end; i++) {
			snprintf(copy, sizeof copy, "%s", ini.lines[i]);
			if (split_entry(copy, &k, &v)) {
				char entry[4096];
				snprintf(entry, sizeof entry, "%s=%s", k, v);
				append(&list, &length, entry);
			}
		}
	}
	result = copy_list(list, length, buffer, size);
	free(list);
	free_lines(&ini);
	return result;
}

/* A Windows name such as "kernel32" or "user32.dll" is looked for as libNAME.so beside this
   library, then handed to dlopen as it is. */
void *LoadLibrary(const char *name)
{
	Dl_info info;
	char path[4096], *slash, *c;
	void *handle;
	int dir, length = (int)strlen(name);
	if (!strpbrk(name, "/\\") && dladdr((void *)LoadLibrary, &info) && (slash = strrchr(info.dli_fname, '/'))) {
		dir = (int)(slash - info.dli_fname) + 1;
		if (length > 4 && strcasecmp(name + length - 4, ".dll") == 0)
			length -= 4;
		snprintf(path, sizeof path, "%.*slib%.*s.so", dir, info.dli_fname, length, name);
		for (c = path + dir + 3; *c; c++)
			*c = tolower((unsigned char)*c);
		if ((handle = dlopen(path, RTLD_LAZY)))
			return handle;
	}
	return dlopen(name, RTLD_LAZY);
}

void *GetProcAddress(void *module, const char *name)
{
	return dlsym(module, name);
}

/* Exported so that a lookup finds it, as in the kernel32 of Vista and later; it creates no wait
   object. */
void *CreateThreadpoolWait(void *callback, void *context, void *environment)
{
	return NULL;
}
