/*
 * Checks the pin sets of a piece: Make fills the four sides, indexed R, D, L, U, with the pins
 * named by that letter, and Text prints each side as its flags 1, 2, M plus a dot, so whole
 * layouts compare as strings.
 */
using System.Linq;
using Assets.Scripts.Domain;
using Xunit;

public class PinsTests
{
    private static Pins Make(params string[] pins)
    {
        var result = new Pins();
        var letters = new[] { "R", "D", "L", "U" };
        for (var i = 0; i < 4; i++)
            result.sides[i].SetPins(pins.Where(p => p.StartsWith(letters[i])));
        return result;
    }

    private static string Text(Pins pins)
    {
        return string.Join(" ", pins.sides.Select(s => (s.Pin1 ? "1" : "") + (s.Pin2 ? "2" : "") + (s.PinM ? "M" : "") + "."));
    }

    [Fact]
    public void PinSideSetsPinsByLastCharacterAndMirrorSwapsTheOuterOnes()
    {
        var side = new PinSide();
        side.SetPins(new[] { "R1", "RX" });
        // Pin1 survives this call, so SetPins only adds pins, and RX sets none.
        side.SetPins(new[] { "RM" });
        Assert.Equal((true, false, true), (side.Pin1, side.Pin2, side.PinM));

        var mirrored = side.Mirror();
        Assert.Equal((false, true, true), (mirrored.Pin1, mirrored.Pin2, mirrored.PinM));
        Assert.True(side.Pin1);
    }

    [Fact]
    public void ShiftTurnsThePinsClockwiseAQuarterAtATime()
    {
        var corner = Make("LM", "DM");
        // Each side moves one index on: ". M. M. ." becomes ". . M. M.".
        Assert.Equal(". . M. M.", Text(corner.Shift(1)));
        Assert.Equal("M. . . M.", Text(corner.Shift(2)));
        Assert.Equal(Text(corner), Text(corner.Shift(4)));
        Assert.Equal(Text(corner), Text(corner.Shift(-1)));
    }

    [Fact]
    public void MirrorsSwapTheirAxisSidesAndFlipEveryPin()
    {
        var jog = Make("L1", "R1");
        Assert.Equal("2. . 2. .", Text(jog.MirorLR()));
        Assert.Equal("2. . 2. .", Text(jog.MirorUD()));

        var tee = Make("D1", "RM", "U2");
        Assert.Equal(". 2. M. 1.", Text(tee.MirorLR()));
        // MirorUD swaps D and U and flips 1 and 2, which here yields the tee's own text.
        Assert.Equal("M. 1. . 2.", Text(tee.MirorUD()));
    }
}
