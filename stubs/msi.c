/* Stand-in for the Windows Installer's msi.dll, built into libmsi.so: MsiQueryProductState answers
 * 5 (INSTALLSTATE_DEFAULT, installed) for a product code listed, one a line, in the file that the
 * environment variable MSI_PRODUCTS names, and -1 (INSTALLSTATE_UNKNOWN) for any other code or
 * when there is no list. The code arrives as UTF-16, as Win32API declares it. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

int MsiQueryProductStateW(const uint16_t *product)
{
    const char *list = getenv("MSI_PRODUCTS");
    FILE *file = list ? fopen(list, "r") : NULL;
    char line[256];
    int state = -1;
    if (!file)
        return -1;
    while (state < 0 && fgets(line, sizeof line, file)) {
        size_t i = 0;
        line[strcspn(line, "\r\n")] = 0;
        while (line[i] && product[i] == (unsigned char)line[i])
            i++;
        if (!line[i] && !product[i])
            state = 5;
    }
    fclose(file);
    return state;
}
