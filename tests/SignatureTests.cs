/*
 * Pins the upload signature from DataUpLoad.GetString: the lower-case hex MD5 of score, level and
 * stars joined in that order with the key appended. Swapping level and stars must give a different
 * value.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using RalteRix.Core;
using Xunit;

public class SignatureTests
{
    [Fact]
    public void UploadSignatureIsTheLowerHexMd5OfScoreLevelStarsAndKey()
    {
        string expected = Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes("1645" + "3" + "2" + "YOUR_SIGNING_KEY"))).ToLowerInvariant();

        Assert.Equal(expected, DataUpLoad.GetInstance().GetString("1645", "3", "2"));
        Assert.NotEqual(expected, DataUpLoad.GetInstance().GetString("1645", "2", "3"));
    }
}
