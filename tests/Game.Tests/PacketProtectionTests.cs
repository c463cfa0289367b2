using System;
using System.Text;
using GameServer;
using JsonFx.Json;
using Xunit;

// The packet protection every server exchange rests on: LormevexServerConnecter encrypts a
// request with dlszhemString and hashes it with SecurityData.SHAstring; a reply comes back
// encrypted for elzhemString with its own hash. The game server stand-in plays the peer.
public class PacketProtectionTests
{
	[Fact]
	public void RequestDecryptsBackAndItsHashChecks()
	{
		ToS_AUTH auth = new ToS_AUTH { userId = "testID_00000001", lang = "en", friendIds = new string[] { "a", "b" } };
		string json = JsonWriter.Serialize(auth);
		string hash = SecurityData.SHAstring("HASH_SALT_TO_SERVER" + json);
		string data = LormevexServerConnecter.dlszhemString(json);

		string back = Encoding.UTF8.GetString(Server.DesBytes(false, "REQKEY00", "REQIV000", Convert.FromBase64String(data))).TrimEnd('\0');
		Assert.Equal(json, back);
		Assert.Equal(hash, SecurityData.SHAstring("HASH_SALT_TO_SERVER" + back));
		Assert.Equal("testID_00000001", JsonReader.Deserialize<ToS_AUTH>(back).userId);

		string tampered = back.Replace("testID_00000001", "testID_00000002");
		Assert.NotEqual(hash, SecurityData.SHAstring("HASH_SALT_TO_SERVER" + tampered));
	}

	[Fact]
	public void ReplyDecryptsForTheClient()
	{
		string json = "{\"cmd\":\"ToC_COUPON\"}";
		string data = Convert.ToBase64String(Server.DesBytes(true, "RESKEY00", "RESIV000", Encoding.UTF8.GetBytes(json)));
		string back = LormevexServerConnecter.elzhemString(data);
		Assert.Equal(json, back.TrimEnd('\0'));
		Assert.Equal("ToC_COUPON", JsonReader.Deserialize<BaseJsonObj>(back).cmd);
		Assert.NotEqual(SecurityData.SHAstring("HASH_SALT_TO_CLIENT" + json), SecurityData.SHAstring("HASH_SALT_TO_SERVER" + json));
	}
}
