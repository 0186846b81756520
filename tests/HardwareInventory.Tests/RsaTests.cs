using System;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using HardwareInventory;
using Xunit;

public class RsaTests
{
    private static BigInteger ToBigInteger(Bindings.BigNumber value)
    {
        return new BigInteger(value.GetBytes().Reverse().Concat(new byte[] { 0 }).ToArray());
    }

    [Fact]
    public void SignatureMadeBySignDataVerifies()
    {
        byte[] data = Encoding.UTF8.GetBytes("hardware inventory");
        using (RSACryptoServiceProvider signer = new RSACryptoServiceProvider(1024))
        {
            byte[] signature = signer.SignData(data, "SHA1");
            Bindings.CustomRsaProvider provider = new Bindings.CustomRsaProvider();
            Bindings.HardwareKeyProvider.LoadKeyFromXml(provider, signer.ToXmlString(false));

            Assert.True(Bindings.HardwareKeyProvider.VerifySignature(provider, data, signature));
            byte[] changedData = (byte[])data.Clone();
            changedData[3] ^= 1;
            Assert.False(Bindings.HardwareKeyProvider.VerifySignature(provider, changedData, signature));
            byte[] changedSignature = (byte[])signature.Clone();
            changedSignature[60] ^= 1;
            Assert.False(Bindings.HardwareKeyProvider.VerifySignature(provider, data, changedSignature));
        }
    }

    [Fact]
    public void ArithmeticAgreesWithBigInteger()
    {
        Random random = new Random(7);
        for (int round = 0; round < 30; round++)
        {
            byte[] left = new byte[random.Next(1, 40)];
            byte[] right = new byte[random.Next(1, 20)];
            random.NextBytes(left);
            random.NextBytes(right);
            Bindings.BigNumber a = new Bindings.BigNumber(left);
            Bindings.BigNumber b = new Bindings.BigNumber(right);
            BigInteger x = ToBigInteger(a);
            BigInteger y = ToBigInteger(b);

            Assert.Equal(x + y, ToBigInteger(a + b));
            Assert.Equal(x * y, ToBigInteger(a * b));
            Assert.Equal(x / 7, ToBigInteger(a / 7));
            Assert.Equal((int)(x % 7), a % 7);
            if (!y.IsZero)
            {
                Assert.Equal(x / y, ToBigInteger(a / b));
                Assert.Equal(x % y, ToBigInteger(a % b));
            }
            if (x >= y)
            {
                Assert.Equal(x - y, ToBigInteger(a - b));
            }
            else
            {
                Assert.Throws<ArithmeticException>(() => a - b);
            }
        }
        Assert.Throws<ArgumentOutOfRangeException>(() => (Bindings.BigNumber)(-1));
    }
}
