/*
 * Posts a room result's JSON to a private backend's internal results endpoint and reads a small
 * JSON receipt from a 200 reply. DeliveryResponse pairs the status code with the receipt. The
 * receipt is null when the reply is not 200, its body exceeds 8192 bytes, or ReceiptJson rejects
 * it. ReceiptJson is a minimal parser for exactly one flat object with six distinct fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Syvotix.ServerResults
{
    public sealed class DeliveryResponse
    {
        public int StatusCode { get; private set; }
        public ResultReceipt Receipt { get; private set; }
        public DeliveryResponse(int statusCode, ResultReceipt receipt = null) { StatusCode = statusCode; Receipt = receipt; }
    }

    public sealed class PrivateHttpResultTransport : IResultTransport, IDisposable
    {
        private readonly HttpClient client;
        private readonly Uri backend;
        private readonly string key;
        private bool ownsClient;
        public static PrivateHttpResultTransport Create(Uri privateBackend, string internalKey)
        {
            // Redirects and proxies are turned off, so the request goes only to the configured
            // backend.
            HttpClient production = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseProxy = false });
            // Only this factory marks the client as owned; an injected client is never disposed by
            // Dispose.
            try { return new PrivateHttpResultTransport(production, privateBackend, internalKey) { ownsClient = true }; }
            catch { production.Dispose(); throw; }
        }
        public PrivateHttpResultTransport(HttpClient client, Uri privateBackend, string internalKey)
        {
            // The backend must be an absolute http or https URI with no user info, query or
            // fragment, and the key must be at least 32 characters.
            if (client == null || privateBackend == null || !privateBackend.IsAbsoluteUri || (privateBackend.Scheme != Uri.UriSchemeHttp && privateBackend.Scheme != Uri.UriSchemeHttps) ||
                !string.IsNullOrEmpty(privateBackend.UserInfo) || !string.IsNullOrEmpty(privateBackend.Query) || !string.IsNullOrEmpty(privateBackend.Fragment) || internalKey == null || internalKey.Length < 32)
                throw new ArgumentException("Invalid private result transport configuration.");
            this.client = client; backend = privateBackend; key = internalKey;
        }
        public async Task<DeliveryResponse> SendAsync(RoomResult result, CancellationToken cancellation)
        {
            using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellation))
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, new Uri(backend, "/internal/rooms/" + result.RoomId.ToString("D") + "/results")))
            {
                // Linked to the caller's token and capped at 15 seconds for the whole exchange,
                // including the body read.
                timeout.CancelAfter(TimeSpan.FromSeconds(15));
                request.Headers.Add("X-Internal-Key", key);
                request.Content = new StringContent(result.Json, Encoding.UTF8, "application/json");
                // Only headers are awaited here, so the body can be streamed and cut off at the
                // size cap.
                using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, timeout.Token).ConfigureAwait(false))
                {
                    if ((int)response.StatusCode != 200) return new DeliveryResponse((int)response.StatusCode);
                    // A declared length above the cap yields 200 with no receipt; with no declared
                    // length the comparison is false and the loop below enforces the cap.
                    if (response.Content.Headers.ContentLength > 8192) return new DeliveryResponse(200);
                    using (Stream body = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    using (MemoryStream memory = new MemoryStream())
                    {
                        byte[] buffer = new byte[1024]; int read;
                        while ((read = await body.ReadAsync(buffer, 0, buffer.Length, timeout.Token).ConfigureAwait(false)) != 0)
                        {
                            // Enforces the 8192-byte cap while streaming, for bodies whose length
                            // was missing or understated.
                            if (memory.Length + read > 8192) return new DeliveryResponse(200);
                            memory.Write(buffer, 0, read);
                        }
                        return new DeliveryResponse(200, ReceiptJson.Parse(Encoding.UTF8.GetString(memory.ToArray())));
                    }
                }
            }
        }
        public void Dispose() { if (ownsClient) client.Dispose(); }
    }

    internal sealed class ReceiptJson
    {
        private readonly string json;
        private int cursor;
        private ReceiptJson(string json) { this.json = json; }
        /// <summary>
        /// Returns null on a duplicate or unexpected field, trailing text, or a format, overflow or
        /// index error. For example, an object with the six expected names and valid values yields
        /// a receipt, while "{}" fails at the first name and yields null.
        /// </summary>
        internal static ResultReceipt Parse(string json)
        {
            try
            {
                ReceiptJson p = new ReceiptJson(json);
                Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.Ordinal);
                p.Expect('{');
                while (true)
                {
                    string name = p.String(); p.Expect(':'); p.Space();
                    // Only generation and progressUpdatedUsers are read as bare numbers; every
                    // other value must be a quoted string.
                    string value = name == "generation" || name == "progressUpdatedUsers" ? p.Number() : p.String();
                    if (fields.ContainsKey(name)) return null;
                    fields.Add(name, value);
                    p.Space(); if (p.cursor >= json.Length || json[p.cursor] != ',') break; p.cursor++;
                }
                p.Expect('}'); p.Space();
                // Exactly six fields are required; six distinct names including an unknown one
                // still fail the lookup below and return null.
                if (p.cursor != json.Length || fields.Count != 6) return null;
                return new ResultReceipt(Guid.Parse(fields["resultId"]), Guid.Parse(fields["roomId"]), int.Parse(fields["generation"], CultureInfo.InvariantCulture),
                    fields["mode"], fields["outcome"], int.Parse(fields["progressUpdatedUsers"], CultureInfo.InvariantCulture));
            }
            catch (Exception ex) when (ex is FormatException || ex is KeyNotFoundException || ex is OverflowException || ex is IndexOutOfRangeException) { return null; }
        }
        private void Space() { while (cursor < json.Length && (json[cursor] == ' ' || json[cursor] == '\t' || json[cursor] == '\r' || json[cursor] == '\n')) cursor++; }
        private void Expect(char expected) { Space(); if (cursor >= json.Length || json[cursor++] != expected) throw new FormatException(); }
        private string String()
        {
            Expect('"'); StringBuilder value = new StringBuilder();
            while (cursor < json.Length)
            {
                char c = json[cursor++]; if (c == '"') return value.ToString();
                if (c == '\\')
                {
                    if (cursor >= json.Length) throw new FormatException(); c = json[cursor++];
                    if (c == 'u') { if (cursor + 4 > json.Length) throw new FormatException(); value.Append((char)Convert.ToInt32(json.Substring(cursor, 4), 16)); cursor += 4; }
                    else if (c == '"' || c == '\\' || c == '/') value.Append(c); else throw new FormatException();
                }
                else { if (c < 0x20) throw new FormatException(); value.Append(c); }
            }
            throw new FormatException();
        }
        private string Number()
        {
            Space(); int start = cursor; if (cursor < json.Length && json[cursor] == '-') cursor++;
            while (cursor < json.Length && json[cursor] >= '0' && json[cursor] <= '9') cursor++;
            // Allows an optional minus and up to 11 characters in all, room for "-2147483648";
            // fractions and exponents are not accepted.
            if (start == cursor || cursor - start > 11) throw new FormatException();
            int digitsStart = json[start] == '-' ? start + 1 : start;
            // Leading zeros are rejected, so "0" passes but "007" and a bare "-" fail.
            if (digitsStart == cursor || (cursor - digitsStart > 1 && json[digitsStart] == '0')) throw new FormatException();
            return json.Substring(start, cursor - start);
        }
    }
}
