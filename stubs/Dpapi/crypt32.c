/*
 * Stand-in for Windows DPAPI (crypt32.dll CryptProtectData / CryptUnprotectData) and kernel32.dll
 * LocalFree, for running the game's WindowsPrivateJournalCipher060 off Windows. Data is bound to the
 * current user through a random 32-byte key kept in $SYVOTIX_DPAPI_DIR/user.key (unset:
 * $HOME/.syvotix-dpapi/user.key; mode 0600) and sealed with AES-256-GCM: version 1 | nonce 12 |
 * ciphertext | tag 16. Only the members the game calls are provided; the description, entropy and
 * prompt arguments are accepted and not used.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>
#include <openssl/evp.h>
#include <openssl/rand.h>

typedef struct { uint32_t cbData; unsigned char *pbData; } DATA_BLOB;

static int user_key(unsigned char key[32])
{
    const char *home = getenv("HOME"), *configured = getenv("SYVOTIX_DPAPI_DIR");
    char dir[4096], path[4096];
    if (!home || !*home) home = "/tmp";
    if (configured && *configured) snprintf(dir, sizeof dir, "%s", configured);
    else snprintf(dir, sizeof dir, "%s/.syvotix-dpapi", home);
    snprintf(path, sizeof path, "%s/user.key", dir);
    mkdir(dir, 0700);
    int fd = open(path, O_RDONLY);
    if (fd >= 0) { ssize_t n = read(fd, key, 32); close(fd); return n == 32; }
    if (RAND_bytes(key, 32) != 1) return 0;
    fd = open(path, O_WRONLY | O_CREAT | O_EXCL, 0600);
    if (fd < 0) { if (errno != EEXIST) return 0; fd = open(path, O_RDONLY); if (fd < 0) return 0; ssize_t n = read(fd, key, 32); close(fd); return n == 32; }
    ssize_t written = write(fd, key, 32); fsync(fd); close(fd);
    return written == 32;
}

static int seal(const DATA_BLOB *in, DATA_BLOB *out, int open_blob)
{
    unsigned char key[32]; int ok = 0, len = 0, total = 0;
    if (!in || !out || !user_key(key)) return 0;
    EVP_CIPHER_CTX *ctx = EVP_CIPHER_CTX_new();
    if (!ctx) return 0;
    if (!open_blob) {
        unsigned char *buffer = malloc(1 + 12 + in->cbData + 16);
        if (!buffer) goto done;
        buffer[0] = 1;
        if (RAND_bytes(buffer + 1, 12) != 1 || EVP_EncryptInit_ex(ctx, EVP_aes_256_gcm(), NULL, key, buffer + 1) != 1 ||
            EVP_EncryptUpdate(ctx, buffer + 13, &len, in->pbData, (int)in->cbData) != 1) { free(buffer); goto done; }
        total = len;
        if (EVP_EncryptFinal_ex(ctx, buffer + 13 + total, &len) != 1) { free(buffer); goto done; }
        total += len;
        if (EVP_CIPHER_CTX_ctrl(ctx, EVP_CTRL_GCM_GET_TAG, 16, buffer + 13 + total) != 1) { free(buffer); goto done; }
        out->pbData = buffer; out->cbData = (uint32_t)(13 + total + 16); ok = 1;
    } else {
        if (in->cbData < 29 || in->pbData[0] != 1) goto done;
        uint32_t length = in->cbData - 29;
        unsigned char *buffer = malloc(length ? length : 1);
        if (!buffer) goto done;
        if (EVP_DecryptInit_ex(ctx, EVP_aes_256_gcm(), NULL, key, in->pbData + 1) != 1 ||
            EVP_DecryptUpdate(ctx, buffer, &len, in->pbData + 13, (int)length) != 1 ||
            EVP_CIPHER_CTX_ctrl(ctx, EVP_CTRL_GCM_SET_TAG, 16, in->pbData + 13 + length) != 1) { free(buffer); goto done; }
        total = len;
        if (EVP_DecryptFinal_ex(ctx, buffer + total, &len) != 1) { free(buffer); goto done; }
        out->pbData = buffer; out->cbData = (uint32_t)(total + len); ok = 1;
    }
done:
    EVP_CIPHER_CTX_free(ctx);
    memset(key, 0, sizeof key);
    return ok;
}

int CryptProtectData(DATA_BLOB *in, const void *description, DATA_BLOB *entropy, void *reserved, void *prompt, uint32_t flags, DATA_BLOB *out)
{ (void)description; (void)entropy; (void)reserved; (void)prompt; (void)flags; return seal(in, out, 0); }

int CryptUnprotectData(DATA_BLOB *in, void *description, DATA_BLOB *entropy, void *reserved, void *prompt, uint32_t flags, DATA_BLOB *out)
{ (void)description; (void)entropy; (void)reserved; (void)prompt; (void)flags; return seal(in, out, 1); }

void *LocalFree(void *memory) { free(memory); return NULL; }
