/*
 * Checks the BlowFish class: keying, round trips of strings and bytes, and the result code of each
 * kind of bad call. WithPassword asserts PassOk, so each test that uses it starts from a keyed
 * instance. Byte lengths of 1, 2 and 5 stay below one 8-byte block, and 16383 leaves 7 bytes after
 * its last full block.
 */
using BlowfishLibrary;
using Xunit;

public class BlowfishTests
{
    static BlowFish WithPassword(string password)
    {
        var bf = new BlowFish();
        Assert.Equal(BlowFish.PassOk, bf.SetPassword(password));
        return bf;
    }

    [Fact]
    public void StringsRoundTrip()
    {
        BlowFish bf = WithPassword("secret");
        // Non-ASCII letters check that the text encoding survives the round trip.
        string plain = "h\u00e9llo w\u00f6rld \u20ac", hex = "", back = "";
        Assert.Equal(BlowFish.EncOk, bf.EncryptStr(ref plain, ref hex));
        Assert.Matches("^[0-9a-f]+$", hex);
        // A fresh instance with the same password decrypts, so decryption needs no state left over
        // from encrypting.
        Assert.Equal(BlowFish.DecOk, WithPassword("secret").DecryptStr(ref hex, ref back));
        Assert.Equal(plain, back);

        byte[] encrypted = null;
        Assert.Equal(BlowFish.EncOk, bf.Encrypt(ref plain, ref encrypted));
        // The output length is a multiple of 8, the cipher's block size.
        Assert.Equal(0, encrypted.Length % 8);
        Assert.Equal(BlowFish.DecOk, bf.Decrypt(ref encrypted, ref back));
        Assert.Equal(plain, back);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(5)]
    [InlineData(16383)]
    public void BytesRoundTripAnyLength(int length)
    {
        byte[] flat = new byte[length], encrypted = null, back = null;
        // Seeding with the length makes the data the same on every run.
        new System.Random(length).NextBytes(flat);
        BlowFish bf = WithPassword("secret");
        Assert.Equal(BlowFish.EncOk, bf.EncryptBytes(ref flat, ref encrypted));
        Assert.Equal(BlowFish.DecOk, bf.DecryptBytes(ref encrypted, ref back));
        Assert.Equal(flat, back);
    }

    [Fact]
    public void ResultCodes()
    {
        Assert.Equal(BlowFish.EmptyPassword, new BlowFish().SetPassword(""));

        byte[] data = new byte[20], encrypted = null, back = null;
        string text = "text", none = "";
        // An instance without SetPassword refuses every call with PasswordIsNotSet.
        Assert.Equal(BlowFish.PasswordIsNotSet, new BlowFish().EncryptBytes(ref data, ref encrypted));
        Assert.Equal(BlowFish.PasswordIsNotSet, new BlowFish().Encrypt(ref text, ref encrypted));
        Assert.Equal(BlowFish.PasswordIsNotSet, new BlowFish().DecryptBytes(ref data, ref back));

        BlowFish bf = WithPassword("secret");
        byte[] empty = new byte[0], shortData = new byte[7];
        Assert.Equal(BlowFish.EmptyInputData, bf.EncryptBytes(ref empty, ref encrypted));
        Assert.Equal(BlowFish.EmptyInputData, bf.Encrypt(ref none, ref encrypted));
        // Seven bytes are less than one block, so decryption refuses them as WrongInputData.
        Assert.Equal(BlowFish.WrongInputData, bf.DecryptBytes(ref shortData, ref back));
        Assert.Equal(BlowFish.WrongInputData, bf.Decrypt(ref shortData, ref text));

        bf.EncryptBytes(ref data, ref encrypted);
        // The copy lets the damaged-block step below start from the untouched encrypted bytes.
        byte[] copy = (byte[])encrypted.Clone();
        Assert.Equal(BlowFish.WrongPassword, WithPassword("other").DecryptBytes(ref copy, ref back));
        // A damaged second block keeps the length but breaks the control bytes of the zeros.
        encrypted[16] ^= 1;
        Assert.Equal(BlowFish.BadInputDataOrWrongPass, bf.DecryptBytes(ref encrypted, ref back));
        // A failed decryption hands back no partial plaintext.
        Assert.Null(back);
    }
}
