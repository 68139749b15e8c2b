/* STAND-IN of the Windows caret calls of user32.dll (CreateCaret, ShowCaret, HideCaret), which
 * Mono's user32 replacement does not have. Mono's text boxes draw their own caret, not a Win32
 * one, so no window owns a caret of these calls: each does nothing and answers FALSE, as Windows
 * does for a window without the caret. App.config maps only these three names to this library; the other
 * user32 calls stay with Mono. */
#include <stdint.h>

int32_t CreateCaret(void *hWnd, void *hBitmap, int32_t nWidth, int32_t nHeight) { return 0; }
int32_t ShowCaret(void *hWnd) { return 0; }
int32_t HideCaret(void *hWnd) { return 0; }
