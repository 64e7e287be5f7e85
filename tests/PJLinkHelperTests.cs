/*
 * Tests the PJLink helper classes on their own, with no projector involved: the digest and random
 * used for password authority, which commands each projector class accepts, the two-way mapping of
 * input numbers, item text, XML round-tripping of SerializableDictionary, and local address
 * lookups over the loopback interface.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using PJLinkTEST4common;
using Xunit;

public class PJLinkHelperTests
{
    [Fact]
    public void AuthorityDigestIsMd5HexOfRandomAndPassword()
    {
        // The expected digest is computed separately as MD5 over the ASCII bytes of random plus
        // password, written as lowercase hex.
        string expected = Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes("498b5924" + "JBMIAProjectorLink"))).ToLowerInvariant();
        Assert.Equal(expected, new Cls_Authority().StrHash("498b5924" + "JBMIAProjectorLink"));
        string random = new Cls_Authority().StrRandom;
        // The random value is four bytes written as eight lowercase hex digits, and none of the
        // bytes is zero.
        Assert.Matches("^([0-9a-f]{2}){4}$", random);
        for (int i = 0; i < 8; i += 2) Assert.NotEqual("00", random.Substring(i, 2));
    }

    /// <summary>
    /// POWR works on class 1, SNUM needs class 2, and class 0 or an unknown command is refused.
    /// </summary>
    [Theory]
    [InlineData("POWR", 1, true)]
    [InlineData("SNUM", 1, false)]
    [InlineData("SNUM", 2, true)]
    [InlineData("POWR", 0, false)]
    [InlineData("XXXX", 1, false)]
    public void CommandCheckPerClass(string command, int pjClass, bool supported)
    {
        Assert.Equal(supported, Cls_Constant.CommandCheck(command, pjClass));
    }

    [Fact]
    public void InputNumberBothWays()
    {
        // The pair is written as two hex digits, first then second: 3 and 11 give "3B".
        Assert.Equal("12", Cls_InputNumber.convGuiNum2InputNum(1, 2));
        Assert.Equal("3B", Cls_InputNumber.convGuiNum2InputNum(3, 11));
        // Reading ignores letter case, and a character that is not hex reads as 0: "x9" gives 0
        // and 9, and "1#" gives 1 and 0.
        foreach (var (code, p1, p2) in new[] { ("3B", 3, 11), ("3b", 3, 11), ("59", 5, 9), ("x9", 0, 9), ("1#", 1, 0) })
        {
            Cls_InputNumber.convInputNum2GuiNum(code, out int a, out int b);
            Assert.Equal((p1, p2), (a, b));
        }
    }

    [Fact]
    public void ItemValueShowsTheNumber()
    {
        // ToString shows the value, not the name.
        Assert.Equal("42", new Cls_ItemValue("Lamp", 42).ToString());
    }

    [Fact]
    public void SerializableDictionaryXmlRoundTrip()
    {
        var serializer = new XmlSerializer(typeof(SerializableDictionary<string, int>));
        // An empty dictionary is included to show that it also round-trips.
        foreach (var dict in new[] { new SerializableDictionary<string, int> { { "a", 1 }, { "b", 2 } }, new SerializableDictionary<string, int>() })
        {
            var text = new StringWriter();
            serializer.Serialize(text, dict);
            var back = (SerializableDictionary<string, int>)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal(dict, back);
        }
    }

    [Fact]
    public void LocalIPAddressOnLoopback()
    {
        var list = new List<string>();
        int index = 0;
        // Fills the list with local addresses and sets index to the one that matches.
        Assert.True(Cls_LocalIPAddress.selectIPAddress("127.0.0.1", ref list, ref index));
        Assert.Equal("127.0.0.1", list[index]);
        Assert.Equal("127.255.255.255", Cls_LocalIPAddress.getLocalBroadcastAddress("127.0.0.1").ToString());

        // An address this machine does not hold gives false, an index of -1 and a null broadcast.
        Assert.False(Cls_LocalIPAddress.selectIPAddress("127.0.0.254", ref list, ref index));
        Assert.Equal(-1, index);
        Assert.Null(Cls_LocalIPAddress.getLocalBroadcastAddress("127.0.0.254"));
        // Loopback has no hardware address, so the x-filled text comes back.
        Assert.Equal("xx:xx:xx:xx:xx:xx", Cls_LocalIPAddress.getLocalMacAddress("127.0.0.1"));
    }
}
