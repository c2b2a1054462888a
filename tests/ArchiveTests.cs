using System.Collections.Generic;
using System.IO;
using Xunit;

public class ArchiveTests
{
    [Fact]
    public void SaveFileKeepsItsValuesThroughProtobuf()
    {
        var archive = new Archive
        {
            Gold = 12345678901UL,
            Mojing = 42,
            Level = 7,
            CurAutoProductTime = 1.5f,
            CurAllCharacter = new List<int> { 1, 2, 2, 5 },
            ArchieveVal = new List<float> { 0.25f },
        };
        var stream = new MemoryStream();
        ProtoBuf.Serializer.Serialize(stream, archive);
        stream.Position = 0;
        Archive back = ProtoBuf.Serializer.Deserialize<Archive>(stream);

        Assert.Equal(12345678901UL, back.Gold);
        Assert.Equal(42UL, back.Mojing);
        Assert.Equal(7, back.Level);
        Assert.Equal(1.5f, back.CurAutoProductTime);
        Assert.Equal(new List<int> { 1, 2, 2, 5 }, back.CurAllCharacter);
        Assert.Equal(new List<float> { 0.25f }, back.ArchieveVal);
    }
}
