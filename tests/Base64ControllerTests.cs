public class Base64ControllerTests
{
    [Fact]
    public void ProgramJsonComesBackThroughEncoderAndDecoder()
    {
        AI ai = new AI();
        ai.SetActionBlock(0, 0, new ActionBlock("enemy_castle", "attack"));
        string json = ai.GetJson();
        Base64Controller base64 = new Base64Controller();

        string encoded = base64.Encoder(json);
        Assert.NotEqual(json, encoded);
        Assert.Equal(json, base64.Decoder(encoded));
    }
}
