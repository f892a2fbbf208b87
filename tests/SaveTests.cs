/*
 * Checks that saved skin state survives a relaunch: the lock flags, and the gatcha pieces of skins
 * created with a piece count.
 */
using Xunit;
using static TestGame;

public class SaveTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts on a new device.
    /// </summary>
    public SaveTests() { TestGame.NewDevice(); }

    [Fact]
    public void SkinsUnlockAndCollectPiecesOnlyWhenGotcha()
    {
        var save = SaveManager.Instance;
        // Pirate is created with three piece slots and stays locked; Robot is created with none.
        save.AddSkinStatus("Pirate", true, 3);
        save.AddSkinStatus("Robot", false, 0);
        save.AddGotchaPieceToSkinStatus("Pirate", 1);
        // Robot has no piece slots, so adding piece 0 leaves its array empty.
        save.AddGotchaPieceToSkinStatus("Robot", 0);
        save.UnlockSkin("Robot");
        // Unlocking a name that has no status must not stop the save.
        save.UnlockSkin("Nobody");

        TestGame.Restart();

        var pirate = State.skinsStatus.Find(x => x.name == "Pirate");
        var robot = State.skinsStatus.Find(x => x.name == "Robot");
        // Only piece index 1 is set, and the pieces alone do not unlock Pirate.
        Assert.Equal(new[] { false, true, false }, pirate.gatchaSkinPieceArray);
        Assert.True(pirate.isLocked);
        Assert.False(robot.isLocked);
        Assert.Empty(robot.gatchaSkinPieceArray);
    }
}
