/*
 * Stand-in for the one kernel32 call of LicenseService, GetVolumeInformation, which Linux lacks.
 * It fills the serial number of the file system that stands for the volume asked for: a drive
 * root such as "c:\" is the root file system "/", any other path is taken as it is. The serial
 * is the file system's id as statvfs reports it, cut to 32 bits; the volume label and the file
 * system name come back empty. Mapped in for Mono by StampaDesigner.exe.config.
 */
#include <string.h>
#include <sys/statvfs.h>

int GetVolumeInformation(const char *rootPathName, char *volumeNameBuffer, int volumeNameSize,
	unsigned int *volumeSerialNumber, unsigned int *maximumComponentLength,
	unsigned int *fileSystemFlags, char *fileSystemNameBuffer, int fileSystemNameSize)
{
	struct statvfs info;
	const char *path = rootPathName;

	if (path == NULL || (strlen(path) >= 2 && path[1] == ':'))
		path = "/";
	if (statvfs(path, &info) != 0)
		return 0;

	*volumeSerialNumber = (unsigned int)info.f_fsid;
	*maximumComponentLength = (unsigned int)info.f_namemax;
	*fileSystemFlags = 0;
	if (volumeNameBuffer != NULL && volumeNameSize > 0)
		volumeNameBuffer[0] = '\0';
	if (fileSystemNameBuffer != NULL && fileSystemNameSize > 0)
		fileSystemNameBuffer[0] = '\0';
	return 1;
}
