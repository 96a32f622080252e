/*
 * Stand-in for the analyser's native vera_drone library: not the device, nor a rebuild of it.
 * It answers each command from a reply file in the folder that VERA_DRONE_REPLIES names
 * (default: "replies" in the working directory). vera_init replays the file "init". A command's
 * file is named with the whole text command (such as "SAMPLE_LOOP 9"), else with its first word,
 * or with the "command" value of a JSON message. A reply line that starts with '{' is sent as a
 * message as it stands; the other lines make the response of the command_done message.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#define CALL __stdcall
#else
#define EXPORT
#define CALL
#endif

typedef void (CALL *message_func)(const char *message);

static message_func callback;

typedef struct { char *text; size_t length; } buffer;

static void append(buffer *b, const char *text, size_t length)
{
    b->text = realloc(b->text, b->length + length + 1);
    memcpy(b->text + b->length, text, length);
    b->length += length;
    b->text[b->length] = '\0';
}

static void append_text(buffer *b, const char *text)
{
    append(b, text, strlen(text));
}

static void append_json_string(buffer *b, const char *text)
{
    append(b, "\"", 1);
    for (; *text; text++) {
        char escaped[8];
        unsigned char c = (unsigned char)*text;
        if (c == '"' || c == '\\') {
            snprintf(escaped, sizeof escaped, "\\%c", c);
        } else if (c == '\n') {
            strcpy(escaped, "\\n");
        } else if (c < 0x20) {
            snprintf(escaped, sizeof escaped, "\\u%04x", c);
        } else {
            append(b, text, 1);
            continue;
        }
        append_text(b, escaped);
    }
    append(b, "\"", 1);
}

static FILE *open_reply(const char *name)
{
    const char *folder = getenv("VERA_DRONE_REPLIES");
    char path[4096];
    snprintf(path, sizeof path, "%s/%s", folder && *folder ? folder : "replies", name);
    return fopen(path, "r");
}

/* Sends the messages of the reply and collects its other lines into response. */
static void replay(FILE *reply, buffer *response)
{
    char line[8192];
    while (fgets(line, sizeof line, reply)) {
        line[strcspn(line, "\r\n")] = '\0';
        if (line[0] == '{') {
            callback(line);
        } else if (response) {
            if (response->length) append(response, "\n", 1);
            append_text(response, line);
        }
    }
    fclose(reply);
}

EXPORT void CALL vera_init(message_func func)
{
    FILE *reply;
    callback = func;
    reply = open_reply("init");
    if (reply) replay(reply, NULL);
}

EXPORT void CALL vera_send(const char *message)
{
    char name[256] = "";
    const char *json = strstr(message, "\"command\"");
    FILE *reply = NULL;
    buffer response = { NULL, 0 }, done = { NULL, 0 };

    if (message[0] == '{' && json) {
        sscanf(strchr(json + 9, '"') + 1, "%255[^\"]", name);
    } else {
        reply = open_reply(message);
        sscanf(message, "%255s", name);
    }
    if (!reply) reply = open_reply(name);
    append_text(&response, "");
    if (reply) {
        replay(reply, &response);
    } else {
        buffer error = { NULL, 0 };
        char text[300];
        snprintf(text, sizeof text, "vera_drone stand-in: no reply for %s", name);
        append_text(&error, "{\"type\":\"error\",\"message\":");
        append_json_string(&error, text);
        append_text(&error, "}");
        callback(error.text);
        free(error.text);
    }

    append_text(&done, "{\"type\":\"command_done\",\"command\":");
    append_json_string(&done, message);
    append_text(&done, ",\"response\":");
    append_json_string(&done, response.text);
    append_text(&done, "}");
    callback(done.text);
    free(done.text);
    free(response.text);
}

EXPORT void CALL vera_shutdown(void)
{
    callback = NULL;
}
