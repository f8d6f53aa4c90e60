/// <summary>
/// Checks that a program's JSON comes out of Encoder changed and that Decoder turns it back into
/// the same text.
/// </summary>
public class Base64ControllerTests
{
    [Fact]
    public void ProgramJsonComesBackThroughEncoderAndDecoder()
    {
        string json = Game.OneAction("enemy_castle", "attack").GetJson();
        Base64Controller base64 = new Base64Controller();

        string encoded = base64.Encoder(json);
        Assert.NotEqual(json, encoded);
        Assert.Equal(json, base64.Decoder(encoded));
    }
}
