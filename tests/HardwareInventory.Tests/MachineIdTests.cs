using System.Linq;
using System.Security.Cryptography;
using System.Text;
using HardwareInventory;
using Resources2;
using Xunit;

public class MachineIdTests
{
    // The byte format and the separator come from the string table.
    private static readonly string Format = StringTable.GetString(996);
    private static readonly string Separator = StringTable.GetString(990);

    private static string Tag(byte[] digest, int first, int second)
    {
        return digest[first].ToString(Format) + digest[second].ToString(Format);
    }

    private static byte[] Md5(object text)
    {
        using (MD5 md5 = MD5.Create())
        {
            return md5.ComputeHash(Encoding.Unicode.GetBytes((string)text));
        }
    }

    private static string Next(string text, object source, int first, int second)
    {
        return text + Tag(Md5(source), first, second) + Separator;
    }

    [Fact]
    public void MachineIdIsBuiltFromTheHardwareSourcesAndKept()
    {
        string source = Bindings.BuildFlagString(true, true, true, false);
        byte[] sha;
        using (SHA256 sha256 = SHA256.Create())
        {
            sha = sha256.ComputeHash(Encoding.Unicode.GetBytes(source));
        }
        Bindings.ByteCodec.InitializeDefault();
        string digits = string.Concat(Bindings.ByteCodec.ComputeHash(source).Concat(sha).Select(b => b.ToString(Format)));
        string expected = string.Join(Separator, Enumerable.Range(0, 5).Select(i => digits.Substring(i * 4, 4)));

        Assert.Equal(expected, Bindings.ColorConverter.GetMachineId());
        Assert.Same(Bindings.ColorConverter.GetMachineId(), Bindings.ColorConverter.GetMachineId());
    }

    [Fact]
    public void CollectDeviceIdsFillsItsListsOnce()
    {
        Bindings.ColorConverter.CollectDeviceIds();
        int fourth = Bindings.ColorConverter.FourthSegmentList.Count;
        Bindings.ColorConverter.CollectDeviceIds();

        Assert.Equal(Tag(Md5(Bindings.LoadRawData()), 3, 11).ToUpper(), Bindings.ColorConverter.ExpectedFirstSegment);
        Assert.Equal(Tag(Md5(Bindings.LoadMarker()), 3, 11).ToUpper(), Bindings.ColorConverter.MarkerTag);
        Assert.Contains(Tag(Md5(Bindings.LoadSalt()), 3, 11).ToUpper(), Bindings.ColorConverter.FourthSegmentList.Cast<string>());
        Assert.Equal(fourth, Bindings.ColorConverter.FourthSegmentList.Count);
        Assert.Equal(fourth, Bindings.ColorConverter.FourthSegmentList.Cast<string>().Distinct().Count());
    }

    [Fact]
    public void DigestBuildersTakeADisabledSourcesFragmentFromTheTextSoFar()
    {
        string text = Next(StringTable.GetString(1004), Bindings.LoadHeader(), 3, 11);
        text = Next(text, text, 2, 14);
        text = Next(text, text, 1, 9);
        Assert.Equal(text + Tag(Md5(text), 1, 9), Bindings.BuildDecodedText(false, true, false, false));

        text = StringTable.GetString(1004);
        text = Next(text, text, 15, 7);
        text = Next(text, text, 2, 14);
        text = Next(text, text, 1, 9);
        Assert.Equal(text + Tag(Md5(text), 1, 9), Bindings.BuildDigestString(false, false, false, false));
    }

    [Fact]
    public void JoinedSourcesKeepTheirOrderAndLeaveOutDisabledOnes()
    {
        Assert.Equal("", Bindings.BuildFlagString(false, false, false, false));
        Assert.Equal((string)Bindings.LoadRawData() + Separator + Bindings.LoadIv(), Bindings.BuildFlagString(true, false, false, true));
        Assert.Equal(Bindings.LoadKeyMaterial(), Bindings.BuildOptionText(true, false, false, false));
    }
}
