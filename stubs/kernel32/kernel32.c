/*
 * Stand-in for Windows Kernel32 FindFirstFile, FindNextFile and FindClose, for Mono on Linux.
 * FileFunctions.GetSubFolders imports them from "Kernel32.dll"; this library answers them
 * over opendir/readdir. Mono marshals its CharSet.Auto strings as UTF-8 chars here, so the
 * struct below is WIN32_FIND_DATA with char names (320 bytes, the layout of FindData.cs).
 * Paths may use '\'; a trailing "*.*" (or "*") pattern means every entry.
 * Handles are 1..MAX_HANDLES; FindFirstFile fails with INVALID_HANDLE_VALUE (-1). A name that
 * starts with '.' carries the hidden flag, as Mono's own FileAttributes gives it on Linux.
 */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>

#define MAX_HANDLES 64
#define INVALID_HANDLE_VALUE ((intptr_t)-1)
#define FILE_ATTRIBUTE_HIDDEN 0x2
#define FILE_ATTRIBUTE_DIRECTORY 0x10
#define FILE_ATTRIBUTE_NORMAL 0x80

typedef struct {
	uint32_t fileAttributes;
	uint32_t times[6];		/* creation, last access, last write FILETIMEs */
	uint32_t fileSizeHigh, fileSizeLow;
	uint32_t reserved0, reserved1;
	char fileName[260];
	char alternateFileName[14];
} FindData;

static struct { DIR *dir; char path[4096]; } handles[MAX_HANDLES + 1];

static int fill(intptr_t h, FindData *fd)
{
	struct dirent *e = readdir(handles[h].dir);
	char full[4096 + 260];
	struct stat st;

	if (!e)
		return 0;
	memset(fd, 0, sizeof *fd);
	strncpy(fd->fileName, e->d_name, sizeof fd->fileName - 1);
	snprintf(full, sizeof full, "%s/%s", handles[h].path, e->d_name);
	fd->fileAttributes = (lstat(full, &st) == 0 && S_ISDIR(st.st_mode))
		? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL;
	if (e->d_name[0] == '.' && strcmp(e->d_name, ".") && strcmp(e->d_name, ".."))
		fd->fileAttributes |= FILE_ATTRIBUTE_HIDDEN;
	return 1;
}

intptr_t FindFirstFile(const char *pattern, FindData *fd)
{
	intptr_t h;
	char *p, *slash;

	for (h = 1; h <= MAX_HANDLES && handles[h].dir; h++)
		;
	if (h > MAX_HANDLES || strlen(pattern) >= sizeof handles[h].path)
		return INVALID_HANDLE_VALUE;
	strcpy(handles[h].path, pattern);
	for (p = handles[h].path; *p; p++)
		if (*p == '\\')
			*p = '/';
	slash = strrchr(handles[h].path, '/');
	if (slash && (!strcmp(slash + 1, "*.*") || !strcmp(slash + 1, "*")))
		*(slash == handles[h].path ? slash + 1 : slash) = '\0';
	handles[h].dir = opendir(handles[h].path);
	if (!handles[h].dir)
		return INVALID_HANDLE_VALUE;
	if (!fill(h, fd)) {
		closedir(handles[h].dir);
		handles[h].dir = NULL;
		return INVALID_HANDLE_VALUE;
	}
	return h;
}

int FindNextFile(intptr_t h, FindData *fd)
{
	return h >= 1 && h <= MAX_HANDLES && handles[h].dir && fill(h, fd);
}

int FindClose(intptr_t h)
{
	if (h < 1 || h > MAX_HANDLES || !handles[h].dir)
		return 0;
	closedir(handles[h].dir);
	handles[h].dir = NULL;
	return 1;
}
