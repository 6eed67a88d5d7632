/*
 * Stand-in for the Silicon Labs USBXpress library SiUSBXp.dll (the ThermaDataLogger cradle's driver DLL) that
 * 022's USBXpress class calls. Only the calls the program makes are here. A "cradle" is a pseudo-terminal: every
 * entry of the folder $SIUSBXP_DEVICES (default /tmp/SiUSBXp) is named by the cradle's serial number and links to
 * the pty slave that a simulated logger (stubs/SimulatedThermaDataLogger) answers on the master side.
 * Built by SiUSBXp.csproj with gcc as libSiUSBXp.so, which mono finds for [DllImport("SiUSBXp.dll")].
 */
#define _DEFAULT_SOURCE
#include <dirent.h>
#include <fcntl.h>
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define SI_SUCCESS 0x00
#define SI_DEVICE_NOT_FOUND 0xFF
#define SI_INVALID_HANDLE 0x01
#define SI_READ_ERROR 0x02
#define SI_WRITE_ERROR 0x04
#define SI_INVALID_PARAMETER 0x06
#define SI_RX_READY 0x02

static uint32_t readTimeout = 1000;
static uint32_t writeTimeout = 1000;

static const char *devicesFolder(void)
{
	const char *d = getenv("SIUSBXP_DEVICES");
	return d != NULL && *d != 0 ? d : "/tmp/SiUSBXp";
}

static int byName(const struct dirent **a, const struct dirent **b)
{
	return strcmp((*a)->d_name, (*b)->d_name);
}

/* Lists the cradles (sorted by serial number); fills name with the entry of device number index. */
static int listDevices(int index, char *name, size_t size)
{
	struct dirent **entries;
	int n = scandir(devicesFolder(), &entries, NULL, byName);
	int count = 0;
	for (int i = 0; i < n; i++)
	{
		if (entries[i]->d_name[0] != '.')
		{
			if (count == index && name != NULL)
			{
				snprintf(name, size, "%s", entries[i]->d_name);
			}
			count++;
		}
		free(entries[i]);
	}
	if (n >= 0)
	{
		free(entries);
	}
	return count;
}

int SI_GetNumDevices(int32_t *numDevices)
{
	*numDevices = listDevices(-1, NULL, 0);
	return SI_SUCCESS;
}

int SI_GetProductString(int32_t device, char *deviceString, int32_t flags)
{
	char serial[256];
	if (device < 0 || device >= listDevices(device, serial, sizeof(serial)))
	{
		return SI_DEVICE_NOT_FOUND;
	}
	switch (flags)
	{
	case 0: strcpy(deviceString, serial); break;                    /* SI_RETURN_SERIAL_NUMBER */
	case 1: strcpy(deviceString, "ThermaData Cradle"); break;       /* SI_RETURN_DESCRIPTION */
	case 2: snprintf(deviceString, 16, "%s", serial); break;        /* SI_RETURN_LINK_NAME */
	case 3: strcpy(deviceString, "10C4"); break;                    /* SI_RETURN_VID */
	case 4: strcpy(deviceString, "8213"); break;                    /* SI_RETURN_PID */
	default: return SI_INVALID_PARAMETER;
	}
	return SI_SUCCESS;
}

int SI_Open(int32_t device, intptr_t *handle)
{
	char serial[256];
	char path[512];
	if (device < 0 || device >= listDevices(device, serial, sizeof(serial)))
	{
		return SI_DEVICE_NOT_FOUND;
	}
	snprintf(path, sizeof(path), "%s/%s", devicesFolder(), serial);
	int fd = open(path, O_RDWR | O_NOCTTY);
	if (fd < 0)
	{
		return SI_DEVICE_NOT_FOUND;
	}
	struct termios t;
	tcgetattr(fd, &t);
	cfmakeraw(&t);
	tcsetattr(fd, TCSANOW, &t);
	*handle = fd;
	return SI_SUCCESS;
}

int SI_Close(intptr_t handle)
{
	return close((int)handle) == 0 ? SI_SUCCESS : SI_INVALID_HANDLE;
}

/* Major 3 on both, so USBXpress takes the version 3 entry points and shows no driver mismatch. */
int SI_GetDLLVersion(int32_t *high, int32_t *low)
{
	*high = 0x00030001;
	*low = 0;
	return SI_SUCCESS;
}

int SI_GetDriverVersion(int32_t *high, int32_t *low)
{
	*high = 0x00030001;
	*low = 0;
	return SI_SUCCESS;
}

static long long nowMs(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return ts.tv_sec * 1000LL + ts.tv_nsec / 1000000;
}

/* Waits up to the read timeout for the bytes asked for; returns those that came. */
int SI_Read(intptr_t handle, uint8_t *buffer, int32_t toRead, int32_t *returned, void *overlapped)
{
	long long until = nowMs() + readTimeout;
	int got = 0;
	while (got < toRead)
	{
		int left = (int)(until - nowMs());
		if (left <= 0)
		{
			break;
		}
		struct pollfd p = { (int)handle, POLLIN, 0 };
		if (poll(&p, 1, left) > 0 && (p.revents & POLLIN))
		{
			ssize_t n = read((int)handle, buffer + got, toRead - got);
			if (n < 0)
			{
				*returned = got;
				return SI_READ_ERROR;
			}
			got += (int)n;
		}
	}
	*returned = got;
	return SI_SUCCESS;
}

int SI_Write(intptr_t handle, const uint8_t *buffer, int32_t toWrite, int32_t *written, void *overlapped)
{
	int done = 0;
	while (done < toWrite)
	{
		ssize_t n = write((int)handle, buffer + done, toWrite - done);
		if (n < 0)
		{
			*written = done;
			return SI_WRITE_ERROR;
		}
		done += (int)n;
	}
	*written = done;
	return SI_SUCCESS;
}

int SI_FlushBuffers(intptr_t handle, uint8_t flushTransmit, uint8_t flushReceive)
{
	if (flushTransmit)
	{
		tcflush((int)handle, TCOFLUSH);
	}
	if (flushReceive)
	{
		tcflush((int)handle, TCIFLUSH);
	}
	return SI_SUCCESS;
}

int SI_SetTimeouts(uint32_t read, uint32_t write)
{
	readTimeout = read;
	writeTimeout = write;
	return SI_SUCCESS;
}

int SI_GetTimeouts(uint32_t *read, uint32_t *write)
{
	*read = readTimeout;
	*write = writeTimeout;
	return SI_SUCCESS;
}

int SI_CheckRXQueue(intptr_t handle, int32_t *bytesInQueue, int32_t *queueStatus)
{
	int n = 0;
	if (ioctl((int)handle, FIONREAD, &n) != 0)
	{
		return SI_INVALID_HANDLE;
	}
	*bytesInQueue = n;
	*queueStatus = n > 0 ? SI_RX_READY : 0;
	return SI_SUCCESS;
}

/* Line settings mean nothing on a pseudo-terminal: accepted as the cradle would. */
int SI_SetBaudRate(intptr_t handle, int32_t baudRate)
{
	return SI_SUCCESS;
}

int SI_SetLineControl(intptr_t handle, int16_t lineControl)
{
	return SI_SUCCESS;
}

static uint8_t modemLines = 0x30; /* CTS and DSR held by the cradle */

int SI_SetFlowControl(intptr_t handle, uint8_t cts, uint8_t rts, uint8_t dtr, uint8_t dsr, uint8_t dcd, int xonXoff)
{
	modemLines = (uint8_t)((modemLines & ~0x03) | (dtr == 1 ? 0x01 : 0) | (rts == 1 ? 0x02 : 0));
	return SI_SUCCESS;
}

int SI_GetModemStatus(intptr_t handle, uint8_t *modemStatus)
{
	*modemStatus = modemLines;
	return SI_SUCCESS;
}
