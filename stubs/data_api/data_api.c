/*
 * Stand-in for the vendor's analytics library data_api.dll (not served by any registry).
 * It exports the four functions that WSDataTracker imports and, instead of sending anything,
 * appends each call with its arguments to data_api.log in the folder given to data_init.
 * Built by the test and example projects with the machine's gcc as libdata_api.so,
 * which Mono loads for the name data_api.dll.
 */
#include <stdio.h>
#include <string.h>

enum { DATA_SUCESS = 0, DATA_RE_INIT = 101, DATA_DIR = 102, DATA_NEED_INIT = 105 };

static char log_path[4096];

static FILE *open_log(void)
{
    return log_path[0] ? fopen(log_path, "a") : NULL;
}

static const char *text(const char *value)
{
    return value ? value : "";
}

int data_init(const char *dir, const char *brand)
{
    FILE *log;
    if (log_path[0])
        return DATA_RE_INIT;
    if (!dir || snprintf(log_path, sizeof log_path, "%s/data_api.log", dir) >= (int)sizeof log_path)
        return DATA_DIR;
    log = open_log();
    if (!log) {
        log_path[0] = 0;
        return DATA_DIR;
    }
    fprintf(log, "data_init\t%s\t%s\n", dir, text(brand));
    fclose(log);
    return DATA_SUCESS;
}

int data_base_info(const char *trackid, int pid, const char *pver, int tzone, const char *ip, const char *lang,
                   const char *os_name, const char *os_ver, int os_bit, const char *os_lang, int install_time,
                   const char *psource, const char *uid)
{
    FILE *log = open_log();
    if (!log)
        return DATA_NEED_INIT;
    fprintf(log, "data_base_info\t%s\t%d\t%s\t%d\t%s\t%s\t%s\t%s\t%d\t%s\t%d\t%s\t%s\n", text(trackid), pid, text(pver),
            tzone, text(ip), text(lang), text(os_name), text(os_ver), os_bit, text(os_lang), install_time, text(psource),
            text(uid));
    fclose(log);
    return DATA_SUCESS;
}

void data_event(const char *type, const char *action, const char *label, int value)
{
    FILE *log = open_log();
    if (!log)
        return;
    fprintf(log, "data_event\t%s\t%s\t%s\t%d\n", text(type), text(action), text(label), value);
    fclose(log);
}

void data_stop(void)
{
    FILE *log = open_log();
    if (!log)
        return;
    fprintf(log, "data_stop\n");
    fclose(log);
    log_path[0] = 0;
}
