/* Замена драйвера Tpo "Ethernet_IS.dll" (библиотека канала связи с обменом Dalnovo; настоящий
 * драйвер устройства здесь не достать). Экспортирует то, что ищут Oblatia.Tpo.TpoLibrary и
 * Oblatia.TpoCommunication.Communication. Настройки драйвера (ExecuteSetting) - текст
 * "адрес:порт" IPv4; Activate соединяется с ним по TCP, SendString / GetString передают байты
 * как есть. Окна настроек нет: ShowSetting ничего не меняет. Собирается gcc при сборке
 * ChannelTcpIpDalnovo (POSIX-сокеты). */
#include <arpa/inet.h>
#include <errno.h>
#include <netinet/in.h>
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define TPO_R_OK 0
#define E_SETTINGS 10
#define E_CONNECT 11
#define E_IO 12
#define E_NOT_OPEN 13
#define COMM_LIBRARY 1

/* Раскладка Oblatia.Tpo.SESSION. */
typedef struct {
    uint8_t sAddress, sNetAddr;
    uint32_t dAddress;
    uint8_t dNetAddress, UserType;
    uint8_t pUserName[32];
    uint32_t TimeOut;
    uint8_t pIdentifier[32];
    uint8_t pUserPass[32];
} SESSION;

static uint8_t settings[256];
static uint32_t settings_size;
static int sock = -1;
static int session_open;
static char error_text[200];

static int fail(int code, const char *what)
{
    snprintf(error_text, sizeof error_text, "%s: %s", what, strerror(errno));
    return code;
}

static void close_socket(void)
{
    if (sock >= 0)
        close(sock);
    sock = -1;
    session_open = 0;
}

int GetDllType(uint8_t *Conception)
{
    *Conception = COMM_LIBRARY;
    return TPO_R_OK;
}

/* Текст ошибки в UTF-16LE, не длиннее Length символов. */
int GetErrorDescription(int ErrorCode, uint8_t *pDescription, uint8_t Length)
{
    const char *text = error_text;
    if (ErrorCode == E_SETTINGS)
        text = "Ethernet_IS: settings must be \"IPv4:port\"";
    else if (ErrorCode == E_NOT_OPEN)
        text = "Ethernet_IS: not connected";
    for (size_t i = 0; i < Length && text[i]; i++) {
        pDescription[2 * i] = (uint8_t)text[i];
        pDescription[2 * i + 1] = 0;
    }
    return TPO_R_OK;
}

int ShowSetting(void *pApp, void *MainHWND)
{
    return TPO_R_OK;
}

/* Action 0 - отдать настройки, 1 - принять. */
int ExecuteSetting(uint8_t Action, uint8_t *lpSetting, uint32_t *pSizeOfSetting)
{
    if (Action == 0) {
        uint32_t n = settings_size < *pSizeOfSetting ? settings_size : *pSizeOfSetting;
        memcpy(lpSetting, settings, n);
        *pSizeOfSetting = n;
    } else {
        settings_size = *pSizeOfSetting < sizeof settings - 1 ? *pSizeOfSetting : sizeof settings - 1;
        memcpy(settings, lpSetting, settings_size);
    }
    return TPO_R_OK;
}

int Activate(void *ParentHWND)
{
    char text[sizeof settings];
    memcpy(text, settings, settings_size);
    text[settings_size] = 0;
    char *colon = strrchr(text, ':');
    struct sockaddr_in addr = { .sin_family = AF_INET };
    if (!colon)
        return E_SETTINGS;
    *colon = 0;
    addr.sin_port = htons((uint16_t)atoi(colon + 1));
    if (inet_pton(AF_INET, text, &addr.sin_addr) != 1)
        return E_SETTINGS;

    close_socket();
    sock = socket(AF_INET, SOCK_STREAM, 0);
    if (sock < 0)
        return fail(E_CONNECT, "Ethernet_IS: socket");
    if (connect(sock, (struct sockaddr *)&addr, sizeof addr) != 0) {
        int code = fail(E_CONNECT, "Ethernet_IS: connect");
        close_socket();
        return code;
    }
    return TPO_R_OK;
}

int DeActivate(void)
{
    close_socket();
    return TPO_R_OK;
}

/* Action 1 - открыть сеанс с устройством, 0 - закрыть. */
int ConnectToDevice(uint8_t Action, SESSION Session, void *ParentHWND)
{
    if (Action == 1 && sock < 0)
        return E_NOT_OPEN;
    session_open = Action == 1;
    return TPO_R_OK;
}

int GetState(int32_t *State)
{
    *State = session_open;
    return TPO_R_OK;
}

int SendString(uint8_t *lpBuf, uint32_t Length, uint32_t *SendCount)
{
    if (sock < 0)
        return E_NOT_OPEN;
    *SendCount = 0;
    while (*SendCount < Length) {
        ssize_t n = send(sock, lpBuf + *SendCount, Length - *SendCount, MSG_NOSIGNAL);
        if (n < 0)
            return fail(E_IO, "Ethernet_IS: send");
        *SendCount += (uint32_t)n;
    }
    return TPO_R_OK;
}

/* Ждёт данных до 50 мс; ничего не пришло - ReceiveCount 0. */
int GetString(uint8_t *lpBuf, uint32_t Length, uint32_t *ReceiveCount)
{
    struct pollfd p = { .fd = sock, .events = POLLIN };
    *ReceiveCount = 0;
    if (sock < 0)
        return E_NOT_OPEN;
    if (poll(&p, 1, 50) <= 0)
        return TPO_R_OK;
    ssize_t n = recv(sock, lpBuf, Length, 0);
    if (n <= 0) {
        if (n == 0)
            errno = ECONNRESET;
        return fail(E_IO, "Ethernet_IS: recv");
    }
    *ReceiveCount = (uint32_t)n;
    return TPO_R_OK;
}
