/*
 * Checks the contract layer's byte codecs: a strict JSON parser with hard limits, generated save
 * DTOs that decode and re-encode records, the common error record, the transport frame header, and
 * a digest over a native context. Each test turns its input into UTF-8 bytes, then either inspects
 * the decoded result or asserts the ContractException060 code, or FormatException, thrown for bad
 * input.
 */
using System;
using System.Text;
using Syvotix.Contracts060;
using Syvotix.Save060;
using Xunit;

namespace Syvotix.Tests
{
    public class ContractsTests
    {
        static byte[] Utf8(string json) { return Encoding.UTF8.GetBytes(json); }
        /// <summary>
        /// Limits small enough for the refusal cases to reach them: four-deep nesting, nine array
        /// items and the long string each exceed one.
        /// </summary>
        static readonly JsonLimits060 Limits = new JsonLimits060(256, 4, 32, 64, 8, 8);

        [Fact]
        public void StrictJsonParsesWithinItsLimits()
        {
            JsonValue060 value = StrictJson060.Parse(Utf8(" {\"b\":[1,-2.5e3,\"\\u00e9\"],\"a\":null,\"c\":true} "), Limits);
            Assert.Equal(new[] { "b", "a", "c" }, new System.Collections.Generic.List<string>(value.Members.Keys));
            Assert.Equal("-2.5e3", value.Members["b"].Items[1].NumberLexeme);
            Assert.Equal("é", value.Members["b"].Items[2].AsString());
            Assert.Equal(JsonKind060.Null, value.Members["a"].Kind);
            Assert.True(value.Members["c"].AsBoolean());
        }

        [Theory]
        [InlineData("{\"a\":1,\"a\":2}", "duplicate_member")]
        [InlineData("[[[[1]]]]", "body_limit_exceeded")]
        [InlineData("[1,2,3,4,5,6,7,8,9]", "body_limit_exceeded")]
        [InlineData("01", "invalid_json")]
        [InlineData("[1.]", "invalid_json")]
        [InlineData("{\"a\":1} x", "invalid_json")]
        [InlineData("\"\\ud800\"", "invalid_json")]
        [InlineData("\"xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx\"", "body_limit_exceeded")]
        public void StrictJsonRefuses(string json, string code)
        {
            // Covers a duplicate key, a leading zero, a trailing dot, text after the value and a
            // lone high-surrogate escape, each with its expected code.
            Assert.Equal(code, Assert.Throws<ContractException060>(() => StrictJson060.Parse(Utf8(json), Limits)).Code);
        }

        /// <summary>
        /// A complete record body. Large integers such as revision and consumedWatermark are JSON
        /// strings, and nullable members appear as explicit nulls.
        /// </summary>
        const string StockHeadBody = "{\"identity\":{\"npcStateId\":\"6f1c2d3e-0000-4000-8000-000000000001\",\"runId\":\"6f1c2d3e-0000-4000-8000-000000000002\","
            + "\"worldInstanceId\":\"6f1c2d3e-0000-4000-8000-000000000003\",\"equipmentUserId\":\"npc:1\",\"catalogId\":null,"
            + "\"sourceSha256\":\"aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa\",\"nativeBindingId\":\"6f1c2d3e-0000-4000-8000-000000000004\","
            + "\"boundaryId\":\"7\",\"life\":1},\"revision\":\"9007199254740993\",\"supplies\":3,\"tools\":1,\"mischief\":0,\"nativeSequence\":9,"
            + "\"tradedItemIds\":[\"rope\",\"lamp\"],\"lastReceiptId\":null,\"consumedWatermark\":\"5\"}";
        /// <summary>
        /// Schema path that selects the generated record shape used to decode the body.
        /// </summary>
        const string StockHeadKey = "doc6#/$defs/NpcStockHeadRecord/properties/body";
        /// <summary>
        /// Far wider than Limits, so decoding these bodies is bounded only by their shape.
        /// </summary>
        static SaveDecodeBudget060 Budget() { return new SaveDecodeBudget060(new JsonLimits060(1 << 16, 16, 4096, 4096, 1024, 256), 1 << 20, 1 << 16); }

        [Fact]
        public void GeneratedSaveDtoReadsADocumentAndWritesItBackTheSame()
        {
            byte[] body = Utf8(StockHeadBody);
            // Decode checks the shape, the view reads typed members including the string revision
            // as an exact long, and Encode with the original length reproduces the input byte for
            // byte.
            using (FrozenSaveDto060 decoded = FrozenSaveDto060.Decode(StockHeadKey, body, Budget()))
            {
                SaveData6_NpcStockHeadRecord_body view = new SaveData6_NpcStockHeadRecord_body(decoded.Value);
                Assert.Equal(9007199254740993L, view.revision);
                Assert.Equal("lamp", view.tradedItemIds[1]);
                Assert.Null(view.lastReceiptId);
                Assert.Null(view.identity.catalogId);
                Assert.Equal(body, decoded.Encode(body.Length));
            }
            // Another generated decoder reads a numeric member directly as a long.
            Assert.Equal(1797000000000L, Syvotix.Client060.ProfilePrebindFighterSource060.Decode(Utf8("{\"expiresAtUnixMilliseconds\":1797000000000}"), 256).ExpiresAtUnixMilliseconds);
        }

        [Fact]
        public void GeneratedSaveDtoRefusesADocumentOutsideItsShape()
        {
            // Removing the revision member alone makes the body fail its shape check with
            // invalid_metadata.
            byte[] body = Utf8(StockHeadBody.Replace("\"revision\":\"9007199254740993\",", ""));
            Assert.Equal("invalid_metadata", Assert.Throws<ContractException060>(() => FrozenSaveDto060.Decode(StockHeadKey, body, Budget())).Code);
        }

        [Fact]
        public void ContractErrorCarriesItsCode()
        {
            // A valid error body maps its code string to the enum and keeps retryAfterSeconds. Any
            // extra member fails with unknown_member.
            CommonError060 error = CommonError060.Read(StrictJson060.Parse(Utf8("{\"code\":\"rate_limited\",\"retryable\":true,\"retryAfterSeconds\":5,\"operationId\":null,\"outcomeKnowledge\":\"NoMutation\"}"), Limits));
            Assert.Equal(ErrorCode060.RateLimited, error.Code);
            Assert.Equal(5, error.RetryAfterSeconds);
            ContractException060 unknown = Assert.Throws<ContractException060>(() => CommonError060.Read(StrictJson060.Parse(Utf8("{\"code\":\"rate_limited\",\"retryable\":true,\"retryAfterSeconds\":null,\"operationId\":null,\"outcomeKnowledge\":\"NoMutation\",\"extra\":1}"), Limits)));
            Assert.Equal("unknown_member", unknown.Code);
        }

        static FrameHeader060 Header()
        {
            // 32-byte hash with a non-zero first byte, so a zeroed hash would not compare equal.
            byte[] hash = new byte[32]; hash[0] = 7;
            return new FrameHeader060 { Kind = FrameKind060.Full, ContractHash = hash, RoomId = Guid.Parse("6f1c2d3e-0000-4000-8000-000000000001"), WorldId = Guid.Parse("6f1c2d3e-0000-4000-8000-000000000002"),
                Generation = 3, LevelEpoch = 1, TotalBytes = 4, Offset = 0, TransferId = 99, PayloadBytes = 4 };
        }

        [Fact]
        public void FrameHeaderEncodesAndDecodes()
        {
            // Encode places the 4-byte payload after a fixed header of FrameHeader060.Bytes.
            // Decoding in the same direction returns every asserted field.
            byte[] packet = Header().Encode(new byte[] { 1, 2, 3, 4 }, TransportDirection060.DedicatedToClient);
            FrameHeader060 decoded = FrameHeader060.Decode(packet, TransportDirection060.DedicatedToClient);
            Assert.Equal(FrameHeader060.Bytes + 4, packet.Length);
            Assert.Equal(Header().RoomId, decoded.RoomId);
            Assert.Equal(Header().WorldId, decoded.WorldId);
            Assert.Equal(Header().ContractHash, decoded.ContractHash);
            Assert.Equal(3u, decoded.Generation);
            Assert.Equal(99ul, decoded.TransferId);
            Assert.Equal((ushort)4, decoded.PayloadBytes);
        }

        [Fact]
        public void FrameHeaderRefusesABadHeader()
        {
            byte[] packet = Header().Encode(new byte[] { 1, 2, 3, 4 }, TransportDirection060.DedicatedToClient);
            // Changing the second byte makes Decode fail with FormatException. Decoding a valid
            // packet as the opposite direction fails with invalid_request.
            byte[] badVersion = (byte[])packet.Clone(); badVersion[1] = 2;
            Assert.Throws<FormatException>(() => FrameHeader060.Decode(badVersion, TransportDirection060.DedicatedToClient));
            Assert.Equal("invalid_request", Assert.Throws<ContractException060>(() => FrameHeader060.Decode(packet, TransportDirection060.ClientToDedicated)).Code);
        }

        [Fact]
        public void NativeEconomyContextDigestsAndComparesEqual()
        {
            // The context type and the digest method are reached by name through reflection. The
            // fields array must match the constructor's order and types exactly, including the
            // uint, ulong and long literals.
            System.Reflection.Assembly game = typeof(StrictJson060).Assembly; string hash = new string('a', 64); Guid id = Guid.Parse("6f1c2d3e-0000-4000-8000-000000000001");
            object[] fields = { id, 1u, hash, "sha256:" + hash, "campaign_heroes", "coop", "R01.01", 1u, 1UL, 1UL, id, "R01.01", 7UL, id, 1L };
            object context = Activator.CreateInstance(game.GetType("Syvotix.NativePrivate060.NativeContext"), fields);
            // The digest is 64 lowercase hex characters, and two contexts built from the same
            // fields compare equal.
            Assert.Matches("^[0-9a-f]{64}$", (string)game.GetType("Syvotix.NativePrivate060.PrivateCodec").GetMethod("ContextDigest").Invoke(null, new[] { context }));
            Assert.True(context.Equals(Activator.CreateInstance(context.GetType(), fields)));
        }
    }
}
