using System;
using System.Security.Cryptography;
using System.Text;
using JsonFx.Json;
using Xunit;

// The packet protection every server exchange rests on: LormevexServerConnecter encrypts a
// request with dlszhemString and hashes it with SecurityData.SHAstring; a reply comes back
// encrypted for elzhemString with its own hash.
public class PacketProtectionTests
{
	// The peer's side of the DES scheme (the keys are the connecter's own, used as they stand).
	static byte[] Des(byte[] data, string key, string iv, bool encrypt)
	{
		using (DES des = DES.Create())
		{
			des.Key = Encoding.UTF8.GetBytes(key);
			des.IV = Encoding.UTF8.GetBytes(iv);
			des.Padding = PaddingMode.Zeros;
			des.Mode = CipherMode.CBC;
			ICryptoTransform t = encrypt ? des.CreateEncryptor() : des.CreateDecryptor();
			return t.TransformFinalBlock(data, 0, data.Length);
		}
	}

	[Fact]
	public void RequestDecryptsBackAndItsHashChecks()
	{
		ToS_AUTH auth = new ToS_AUTH { userId = "testID_00000001", lang = "en", friendIds = new string[] { "a", "b" } };
		string json = JsonWriter.Serialize(auth);
		string hash = SecurityData.SHAstring("HASH_SALT_TO_SERVER" + json);
		string data = LormevexServerConnecter.dlszhemString(json);

		string back = Encoding.UTF8.GetString(Des(Convert.FromBase64String(data), "REQKEY00", "REQIV000", false)).TrimEnd('\0');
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
		string data = Convert.ToBase64String(Des(Encoding.UTF8.GetBytes(json), "RESKEY00", "RESIV000", true));
		string back = LormevexServerConnecter.elzhemString(data);
		Assert.Equal(json, back.TrimEnd('\0'));
		Assert.Equal("ToC_COUPON", JsonReader.Deserialize<BaseJsonObj>(back).cmd);
		Assert.NotEqual(SecurityData.SHAstring("HASH_SALT_TO_CLIENT" + json), SecurityData.SHAstring("HASH_SALT_TO_SERVER" + json));
	}
}
