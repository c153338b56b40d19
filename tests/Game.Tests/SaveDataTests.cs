using Xunit;

namespace Game.Tests
{
	public class SaveDataTests
	{
		[Fact]
		public void EncryptedSaveTextReadsBackWhole()
		{
			const string key = "0123456789abcdef";
			string json = "{\"playerID\":\"p-0001\",\"takeoverCode\":\"\",\"icd\":\"\"}";

			string stored = AESEncrypter.EnCrypt(json, key);

			Assert.NotEqual(json, stored);
			Assert.Equal(json, AESEncrypter.Decrypt(stored, key).TrimEnd('\0'));
		}
	}
}
