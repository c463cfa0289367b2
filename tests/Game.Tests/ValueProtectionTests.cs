using System;
using System.Reflection;
using System.Security.Cryptography;
using Xunit;

// The game's own value protection (Sint keeps a number scrambled with a checksum) and the receipt
// verifier that no code calls yet.
public class ValueProtectionTests
{
	[Fact]
	public void TamperedProtectedValueReadsAsZero()
	{
		Sint gold = 1500;
		Assert.Equal(1500, (int)gold);

		gold._value[0] ^= 0x01;
		Assert.Equal(0, (int)gold);
	}

	// The in-game counters (InGameData's score, moves, ...) read back what was stored but do not hold it plain.
	[Fact]
	public void InGameCounterIsNotHeldPlain()
	{
		object score = (Xint)123456;
		Assert.Equal(123456, (int)(Xint)score);
		Assert.DoesNotContain(typeof(Xint).GetFields(BindingFlags.NonPublic | BindingFlags.Instance), f => Equals(f.GetValue(score), 123456));
	}

	[Fact]
	public void ReceiptWithABadSignatureIsRefused()
	{
		string publicKey;
		using (RSA rsa = RSA.Create(1024)) publicKey = Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());
		string signature = Convert.ToBase64String(new byte[128]);

		Assert.False(SecurityData.verifyPurchase(publicKey, "{\"productId\":\"ruby_100\",\"purchaseState\":0}", signature));
	}
}
