/* Stand-in for winspool's SetDefaultPrinter (the Windows print spooler): writes the printer name into the text file
   named by PRINT_SPOOLER_DEFAULT_PRINTER_FILE (else ~/.default-printer), which System.Printing's stand-in reads. */
#include <stdio.h>
#include <stdlib.h>

int SetDefaultPrinter(const char *name)
{
    char fallback[4096];
    const char *file = getenv("PRINT_SPOOLER_DEFAULT_PRINTER_FILE");
    if (file == NULL) {
        const char *home = getenv("HOME");
        snprintf(fallback, sizeof fallback, "%s/.default-printer", home ? home : "/tmp");
        file = fallback;
    }
    FILE *f = fopen(file, "w");
    if (f == NULL) return 0;
    int ok = fputs(name ? name : "", f) >= 0;
    return fclose(f) == 0 && ok;
}
