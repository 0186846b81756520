using System;
using System.Security.Cryptography;
using System.Text;
using HardwareInventory;
using Xunit;

public class CodecTests
{
    [Fact]
    public void TextHashesAreSha256OfTheUtf16Bytes()
    {
        const string text = "hardware";
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        byte[] reversed = (byte[])bytes.Clone();
        Array.Reverse(reversed);
        using (SHA256 sha256 = SHA256.Create())
        {
            byte[] hash = sha256.ComputeHash(bytes);
            Assert.Equal(hash, Bindings.ComputeSha256Bytes(text));
            Assert.Equal(Convert.ToBase64String(hash), Bindings.ComputeSha256Text(text));
            Assert.Equal(Convert.ToBase64String(hash), Bindings.HashToStringSha256(text));
            Assert.Equal(sha256.ComputeHash(reversed), Bindings.ComputeReversedSha256(text));
        }
    }

    [Fact]
    public void Crc32GivesTheStandardCheckValue()
    {
        Bindings.ByteCodec.InitializeDefault();
        Assert.Equal(0xCBF43926u, BitConverter.ToUInt32(Bindings.ByteCodec.ComputeHash(Encoding.ASCII.GetBytes("123456789")), 0));
    }

    [Fact]
    public void Crc32RefusesToRunUninitialisedAndKeepsTheFirstPolynomial()
    {
        // The codec is process-wide, so this runs where nothing has initialised it yet.
        AppDomain fresh = AppDomain.CreateDomain("codec", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            fresh.DoCallBack(CheckFreshCodec);
            Assert.Equal("InvalidOperationException 82F63B78 E3069283", fresh.GetData("result"));
        }
        finally
        {
            AppDomain.Unload(fresh);
        }
    }

    private static void CheckFreshCodec()
    {
        string result = "none";
        try
        {
            Bindings.ByteCodec.ComputeHash(new byte[1]);
        }
        catch (InvalidOperationException error)
        {
            result = error.GetType().Name;
        }
        Bindings.ByteCodec.Initialize(0x82F63B78u);
        Bindings.ByteCodec.InitializeDefault();
        uint check = BitConverter.ToUInt32(Bindings.ByteCodec.ComputeHash(Encoding.ASCII.GetBytes("123456789")), 0);
        AppDomain.CurrentDomain.SetData("result", result + " " + Bindings.ByteCodec.Polynomial.ToString("X8") + " " + check.ToString("X8"));
    }

    [Fact]
    public void SwitchesKeepTheFirstValueAndATrailingSwitchGetsTheDefault()
    {
        // The split and clean-up patterns come from the string table. The stand-in's empty pattern
        // splits a word into an empty part, its first character (the switch) and the rest (the
        // value); an empty word is a switch on its own.
        Bindings.SettingsTable table = new Bindings.SettingsTable(new[] { "kfirst", "ksecond", "" });
        Assert.Equal("first", table["k"]);
        Assert.Equal(Resources2.StringTable.GetString(2724), table[""]);
        Assert.Null(table["x"]);
    }
}
