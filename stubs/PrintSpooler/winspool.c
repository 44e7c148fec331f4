/* Stand-in for winspool's SetDefaultPrinter (the Windows print spooler): writes the printer name into the text file
   named by PRINT_SPOOLER_DEFAULT_PRINTER_FILE (else ~/.default-printer), which System.Printing's stand-in reads.
   A NULL or empty name selects the first installed printer (PRINT_SPOOLER_PRINTERS, ';'-separated) that is not the
   current default; with none such the default stays unchanged. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

int SetDefaultPrinter(const char *name)
{
    char fallback[4096], current[4096] = "", printers[4096];
    const char *file = getenv("PRINT_SPOOLER_DEFAULT_PRINTER_FILE");
    if (file == NULL) {
        const char *home = getenv("HOME");
        snprintf(fallback, sizeof fallback, "%s/.default-printer", home ? home : "/tmp");
        file = fallback;
    }
    if (name == NULL || *name == '\0') {
        FILE *r = fopen(file, "r");
        if (r != NULL) {
            if (fgets(current, sizeof current, r) == NULL) current[0] = '\0';
            fclose(r);
            current[strcspn(current, "\r\n")] = '\0';
        }
        const char *installed = getenv("PRINT_SPOOLER_PRINTERS");
        snprintf(printers, sizeof printers, "%s", installed ? installed : "");
        name = NULL;
        for (char *p = strtok(printers, ";"); p != NULL && name == NULL; p = strtok(NULL, ";"))
            if (strcasecmp(p, current) != 0) name = p;
        if (name == NULL) return 1;
    }
    FILE *f = fopen(file, "w");
    if (f == NULL) return 0;
    int ok = fputs(name, f) >= 0;
    return fclose(f) == 0 && ok;
}
