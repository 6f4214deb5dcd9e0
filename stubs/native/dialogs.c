/* Stand-in for Windows' Comdlg32 save/open dialogs and the WebGL build's browser download plugin.
   The host sets the answer (SetDialogAnswer); no answer means the user cancelled. Strings in the
   structure are UTF-8 here: .NET marshals CharSet.Auto as UTF-8 off Windows. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct {
    int structSize; void *dlgOwner, *instance; char *filter, *customFilter;
    int maxCustFilter, filterIndex; char *file; int maxFile; char *fileTitle; int maxFileTitle;
    char *initialDir, *title; int flags; short fileOffset, fileExtension; char *defExt;
    void *custData, *hook; char *templateName; void *reservedPtr; int reservedInt, flagsEx;
} FileDlg;

static char *answer;

void SetDialogAnswer(const char *path) {
    free(answer);
    answer = path ? strdup(path) : NULL;
}

/* Writes the answer into the caller's file buffer (maxFile characters); 0 when cancelled, when it
   does not fit, or when OFN_FILEMUSTEXIST (0x1000) is set and no such file exists. */
static int answerDialog(FileDlg *dlg) {
    if (!answer || !dlg || !dlg->file || (int)strlen(answer) >= dlg->maxFile) return 0;
    if ((dlg->flags & 0x1000) && access(answer, F_OK) != 0) return 0;
    strcpy(dlg->file, answer);
    return 1;
}

int GetSaveFileName(FileDlg *dlg) { return answerDialog(dlg); }
int GetOpenFileName(FileDlg *dlg) { return answerDialog(dlg); }

static void writeFile(const char *path, const void *data, size_t size) {
    FILE *f = fopen(path, "wb");
    if (!f) return;
    fwrite(data, 1, size, f);
    fclose(f);
}

/* Saves the bytes where the answer points and the JSON beside them (answer + ".json"). */
void WebGLDownloadWord(const unsigned char *bytes, int size, const char *json) {
    if (!answer) return;
    writeFile(answer, bytes, size > 0 ? (size_t)size : 0);
    char *jsonPath = malloc(strlen(answer) + 6);
    sprintf(jsonPath, "%s.json", answer);
    writeFile(jsonPath, json ? json : "", json ? strlen(json) : 0);
    free(jsonPath);
}
