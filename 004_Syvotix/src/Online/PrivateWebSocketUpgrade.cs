/*
 * Performs the server side of a WebSocket opening handshake on a raw TCP connection, accepting
 * only a narrowly defined upgrade request. AcceptAsync reads the request header byte by byte up to
 * the blank line and passes the text to Validate, which parses it, checks every required condition
 * and returns the Sec-WebSocket-Accept value. AcceptAsync then writes the 101 response and wraps
 * the stream as a server WebSocket, or writes a 400 response and rethrows when validation fails.
 * An optional audit callback receives one summary line per validated request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Syvotix.Online
{
    /// <summary>Strict private-room upgrade before WebSocket parser ownership.</summary>
    public static class PrivateWebSocketUpgrade
    {
        public const int MaxHeaderBytes = 16384;
        public const int MaxHeaders = 30;

        public static async Task<WebSocket> AcceptAsync(TcpClient client, CancellationToken token, Action<string> audit = null)
        {
            client.NoDelay = true;
            var stream = client.GetStream();
            // Cancellation closes the client, which aborts any pending read or write instead of
            // waiting for the peer.
            using (token.Register(() => { try { client.Close(); } catch (ObjectDisposedException) { } }))
            {
                byte[] headerBytes = new byte[MaxHeaderBytes];
                byte[] one = new byte[1];
                int used = 0;
                while (used < headerBytes.Length)
                {
                    // A zero-byte read means the peer closed the connection before finishing the
                    // header.
                    if (await stream.ReadAsync(one, 0, 1, token).ConfigureAwait(false) == 0) throw new EndOfStreamException();
                    if (one[0] > 0x7F || one[0] == 0) throw new InvalidDataException("HTTP ASCII header");
                    headerBytes[used++] = one[0];
                    // Stops at the first CR LF CR LF, so no byte after the header is consumed and
                    // the stream is left positioned at the first WebSocket frame.
                    if (used >= 4 && headerBytes[used - 4] == 13 && headerBytes[used - 3] == 10 && headerBytes[used - 2] == 13 && headerBytes[used - 1] == 10) break;
                }
                try
                {
                    // A header that fills the buffer is rejected here whether or not it ended in
                    // the terminator, and being inside the try it still gets the 400 reply.
                    if (used >= MaxHeaderBytes) throw new InvalidDataException("HTTP header budget");
                    string accept = Validate(Encoding.ASCII.GetString(headerBytes, 0, used), audit);
                    byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nConnection: Upgrade\r\nUpgrade: websocket\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
                    await stream.WriteAsync(response, 0, response.Length, token).ConfigureAwait(false);
                    // The stream is wrapped as the server side with no subprotocol and a 20-second
                    // keep-alive interval.
                    return WebSocket.CreateFromStream(stream, true, null, TimeSpan.FromSeconds(20));
                }
                catch (InvalidDataException)
                {
                    byte[] reject = Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nConnection: close\r\nContent-Length: 0\r\n\r\n");
                    await stream.WriteAsync(reject, 0, reject.Length, token).ConfigureAwait(false);
                    throw;
                }
            }
        }

        public static string Validate(string header, Action<string> audit = null)
        {
            if (header == null || header.Length >= MaxHeaderBytes || !header.EndsWith("\r\n\r\n", StringComparison.Ordinal)) throw new InvalidDataException("HTTP header");
            string[] lines = header.Split(new[] { "\r\n" }, StringSplitOptions.None);
            // Splitting a header that ends in CR LF CR LF yields two trailing empty strings, so
            // the count is header lines plus 3; for example a request line, Host and Upgrade give
            // 4 elements plus... rather request line + 2 headers + 2 empties = 5, and MaxHeaders +
            // 3 allows at most 30 header lines.
            if (lines.Length < 3 || lines.Length > MaxHeaders + 3) throw new InvalidDataException("HTTP header count");
            string[] request = lines[0].Split(' ');
            bool roomPath = request.Length == 3 && request[1] == "/room";
            bool get = request.Length == 3 && request[0] == "GET";
            bool http11 = request.Length == 3 && request[2] == "HTTP/1.1";
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Stops before the two trailing empty strings, visiting only the header lines.
            for (int i = 1; i < lines.Length - 2; i++)
            {
                // Lines starting with whitespace are continuation-folded headers and are refused
                // rather than joined.
                if (lines[i].Length == 0 || char.IsWhiteSpace(lines[i][0])) throw new InvalidDataException("HTTP folded header");
                int colon = lines[i].IndexOf(':');
                if (colon < 1) throw new InvalidDataException("HTTP header syntax");
                string name = lines[i].Substring(0, colon);
                string value = lines[i].Substring(colon + 1).Trim();
                foreach (char ch in name) if (!(ch >= 'a' && ch <= 'z') && !(ch >= 'A' && ch <= 'Z') && !(ch >= '0' && ch <= '9') && ch != '-') throw new InvalidDataException("HTTP header name");
                foreach (char ch in value) if ((ch < 0x20 && ch != '\t') || ch > 0x7E) throw new InvalidDataException("HTTP header value");
                // The dictionary ignores case, so "Host" and "host" count as a duplicate.
                if (headers.ContainsKey(name)) throw new InvalidDataException("HTTP duplicate header");
                headers.Add(name, value);
            }
            string connection = headers.TryGetValue("Connection", out var connectionValue) ? connectionValue : "";
            bool connectionUpgrade = false;
            // Connection is a comma-separated list, so "keep-alive, Upgrade" passes.
            foreach (string token in connection.Split(',')) if (token.Trim().Equals("upgrade", StringComparison.OrdinalIgnoreCase)) connectionUpgrade = true;
            bool upgrade = headers.TryGetValue("Upgrade", out var upgradeValue) && upgradeValue.Equals("websocket", StringComparison.OrdinalIgnoreCase);
            bool version13 = headers.TryGetValue("Sec-WebSocket-Version", out var versionValue) && versionValue == "13";
            bool originAllowed = !headers.TryGetValue("Origin", out var originValue) || originValue == "https://rooms.example" || originValue == "https://test.rooms.example";
            bool hostAllowed = headers.TryGetValue("Host", out var hostValue) && hostValue.Length > 0 && hostValue.Length <= 255;
            bool keyValid = false;
            string key = headers.TryGetValue("Sec-WebSocket-Key", out var keyValue) ? keyValue : "";
            // A valid key is 24 base64 characters decoding to exactly 16 bytes; malformed base64
            // leaves keyValid false.
            try { keyValid = key.Length == 24 && Convert.FromBase64String(key).Length == 16; }
            catch (FormatException) { }
            bool protocolNone = !headers.TryGetValue("Sec-WebSocket-Protocol", out var protocolValue) || string.IsNullOrEmpty(protocolValue);
            // Only boolean outcomes are logged, never the raw header values.
            if (audit != null) audit("SYVOTIX_WS_HANDSHAKE get=" + get + " roomPath=" + roomPath + " http11=" + http11 + " upgrade=" + upgrade + " connectionUpgrade=" + connectionUpgrade + " version13=" + version13 + " keyValid=" + keyValid + " originAllowed=" + originAllowed + " protocolNone=" + protocolNone);
            // All flags are computed before this single check, so the audit line reports every
            // condition even when several fail.
            if (!roomPath || !get || !http11 || !hostAllowed || !connectionUpgrade || !upgrade || !version13 || !keyValid || !originAllowed || !protocolNone) throw new InvalidDataException("HTTP websocket upgrade");
            // The accept value is the base64 SHA-1 of the client key concatenated with the fixed
            // WebSocket handshake GUID.
            using (var sha = SHA1.Create()) return Convert.ToBase64String(sha.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
        }
    }
}
